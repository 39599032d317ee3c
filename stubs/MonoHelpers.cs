// Stand-in for the MonoHelpers library: tells whether the program runs on Mono.
using System;

namespace MonoHelpers
{
    public static class RuntimeChecker
    {
        public static bool IsRunningOnMono
        {
            get { return Type.GetType("Mono.Runtime") != null; }
        }
    }
}
