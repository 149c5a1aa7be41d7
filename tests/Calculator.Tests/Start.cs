using MyNamespace;
using Xunit;

// The program keeps its state in static fields, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Calculator.Tests
{
    /// <summary>
    /// Starts the program once, through its own start-up, for all tests.
    /// </summary>
    public static class Start
    {
        static bool up;

        public static void Up()
        {
            if (!up)
            {
                RunForm.StartUp();
                up = true;
            }
            MultiID.muErr = false;
            MultiID.muAbort = false;
        }
    }
}
