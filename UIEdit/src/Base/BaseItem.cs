/*
 * Holds a left and top coordinate as two public integer fields.
 */
namespace UIEdit.Base
{
    public class BaseItem
    {
        public int Left;
        public int Top;
    }
}
