namespace FPS
{
    // Sent as int over RPC: GameMaster sends 1 and 2 as the winner, 0 for no winner.
    public enum Side
    {
        None = 0,
        Allies = 1,
        Axis = 2
    }

    public enum Class
    {
        Rifleman,
        Assault,
        Support,
        Recon,
        Command
    }

    // Keys 1 to 4 select these slots in order.
    public enum SlotType
    {
        Main,
        Secondary,
        Extra,
        Extra2
    }

    // Auto fires while Fire1 is held, Semi once per press.
    public enum FireMode
    {
        Semi,
        Auto
    }

    public enum AmmoType
    {
        Rifle,
        Pistol
    }

    public enum WeaponType
    {
        Rifle,
        Pistol,
        Grenade
    }

    public enum GameStatus
    {
        RoundStarted,
        RoundFinished
    }

    public enum SquadType
    {
        RifleSquad,
        SupportSquad
    }
}
