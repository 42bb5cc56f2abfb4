/*
 * Four play modes, visible only within their assembly; STANDART is 0 and the default.
 */
namespace SlotCore
{
    enum TypeGame
    {
        STANDART,
        AUTOSPIN,
        FREESPIN,
        BONUSGAME,
    }
}
