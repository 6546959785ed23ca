/*
 * Life counter states, numbered 0 to 3 in declared order.
 */
namespace Gameplay
{
    public enum LifeState
    {
        Iniciation,
        Recovering,
        Consuming,
        NoLife,
    } 
}
