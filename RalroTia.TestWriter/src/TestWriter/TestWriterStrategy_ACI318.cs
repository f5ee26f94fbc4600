/*
 * Strategy for the ACI318 design code, which adds nothing and so behaves as the AS3600 strategy.
 */
using System;

namespace RalroTia.TestWriter
{
    using RalroTia.Contracts;
    using RalroTia.Services;

    class TestWriterStrategy_ACI318 : TestWriterStrategy_AS3600
    {
        public TestWriterStrategy_ACI318(IServiceProvider container) : base(container)
        {
        }
    }
}
