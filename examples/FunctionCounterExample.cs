using System;
using FunctionCounterModule;

namespace Examples
{
    // 024 FunctionCounter counts calls by name and merges them into
    // <ApplicationData>\Vnopn\Feedback.xml. `mono Examples.exe FunctionCounter <name>... | clear`
    public static class FunctionCounterExample
    {
        public static void Run(string[] args)
        {
            FunctionCounter.Init(true);
            // "clear" clears only when it is the sole argument. Among other names it is counted
            // like any name.
            if (args.Length == 1 && args[0] == "clear")
            {
                FunctionCounter.Clear();
            }
            else
            {
                foreach (string name in args)
                {
                    FunctionCounter.Increase(name);
                }
                // The background thread saves once a minute; the caller saves before it exits.
                FunctionCounter.Save();
            }
            // Shows the counts after either branch.
            foreach (var pair in FunctionCounter.Read())
            {
                Console.WriteLine(pair.Key + " = " + pair.Value);
            }
        }
    }
}
