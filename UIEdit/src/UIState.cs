/*
 * Two editor states: idle, or adding an item.
 */
namespace UIEdit
{
    enum UIState
    {
        Idle,
        AddItem,
    };
}
