/*
 * Holds one process-wide System.Random, created when the class is first used.
 */
using System;

namespace Framework.Common
{
    public static class RandomUtils
    {
        public static readonly Random SharedRandom = new Random();
    }
}
