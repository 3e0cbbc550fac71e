namespace MFPAdminInterface
{
    /// <summary>
    /// User levels as the MFP system controller names them; the values equal MelmeNex.UserLevel's,
    /// so one casts to the other.
    /// </summary>
    public enum LevelType
    {
        Administrator,
        PowerUser,
        User
    }
}
