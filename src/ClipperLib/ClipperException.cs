/*
 * Internal exception type in ClipperLib that carries only a description message.
 */
using System;

namespace ClipperLib
{
    internal class ClipperException : Exception
    {
        public ClipperException(string description) : base(description) { }
    }
} //end ClipperLib namespace
