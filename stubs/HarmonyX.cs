// Stand-in for HarmonyX's HarmonyWrapSafe attribute, which the real Lib.Harmony lacks. It is a
// plain marker: here it does not wrap the exceptions that a patch throws.
using System;

namespace HarmonyLib
{
    [AttributeUsage(AttributeTargets.Method)]
    public class HarmonyWrapSafe : Attribute
    {
    }
}
