using System;

#if WINDOWS || XBOX
/// <summary>
/// The main class.
/// </summary>
static class Program
{
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    static void Main(string[] args)
    {
        bool catchDebug = true;

        if (catchDebug)
        {
            CrashInfo crashInfo = null;

            try
            {
                using (PorkGame game = new PorkGame())
                {
                    game.Run();
                }
            }
            catch (Exception e)
            {
                using (CrashDebugGame crash = new CrashDebugGame(e, crashInfo))
                {
                    crash.Run();
                }

            }
        }
    }
}
#endif
