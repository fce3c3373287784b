namespace ModRequestsVol1.Scripts
{
    /// <summary>
    /// The mod's own values of the game's extensible enums.
    /// </summary>
    public static class Enums
    {
        public static class OracleID
        {
            public static readonly Oracle.OracleID NSH = new Oracle.OracleID("NSH", true);
            public static readonly Oracle.OracleID SRS = new Oracle.OracleID("SRS", true);
        }
    }
}
