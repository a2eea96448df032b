/*
 * AI value sets; the bot prefab sets a Move node's movePos to Positions.MoveTo and a CheckOrder
 * node's OrderIndividual to MoveTo.
 */
namespace AI
{
    public enum Positions
    {
        MoveTo,
        Cover,
        Attack
    }

    public enum Directions
    {
        Forward,
        Back,
        Left,
        Right
    }

    public enum OrderGroup
    {
        NONE,
        MoveTo
    }

    public enum OrderIndividual
    {
        NONE,
        MoveTo,
        CoverDirection
    }

    public enum CombatMode
    {
        Normal
    }
}
