namespace OEMCodeUtility
{
    /// <summary>Linux test codes sent by LinuxTest.SendCmnd (see the comment there).</summary>
    public enum commandTestCodes
    {
        localTest = 200,        // response expected from SCP_SYS, port 4001 responder
        gameUnitTest = 201,     // response expected from the game unit via loopback, port 8001
        florenceTest = 202,     // response expected from Florence, port 8002
        shutdown = 203          // Linux starts shutdown, no response expected
    }
}
