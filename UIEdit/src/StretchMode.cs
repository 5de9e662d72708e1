/*
 * Two choices: keep a picture's own size, or stretch it.
 */
namespace UIEdit
{
    public enum StretchMode
    {
        PreserveTextureSize,
        Stretch,
    };
}
