/*
 * Exposes test text produced by a design-code strategy and re-raises each Calculated event of the
 * calculation service as WriteTest. The factory builds an empty instance, and nothing works until
 * OnContainerLoadFinished supplies the container, subscribes to the calculation service and
 * creates the strategy selector. Dispose releases the strategy and unsubscribes.
 */
namespace RalroTia.Services
{
    using SellaVia.Common;
    using SellaVia.TestWriter.Contracts;
    using System;
    using RalroTia.TestWriter;
    using FentaVan.Extensions;

    internal class TestWriterService : ITestWriterService, IDelayLoadService
    {
        ITestWriterStrategy m_testWriterStrategy;
        ICalculationService m_calculationService;

        IServiceProvider m_serviceProvider;

        public event EventHandler WriteTest;

        public TestWriterService()
        {

        }
        public string Name
        {
            get { return this.GetType().FullName; }
        }

        private ICalculationService CalculationService
        {
            get { return m_calculationService; }
            set
            {
                // Detaching from the old service before replacing it stops a replaced service from
                // raising WriteTest here, and avoids a second subscription when the same service
                // is assigned again.
                if (CalculationService != null) m_calculationService.Calculated -= this.OnCalculated;
                m_calculationService = value;
                if (CalculationService != null) m_calculationService.Calculated += this.OnCalculated;
            }
        }

        public string GetTest()
        {
            // Returns null until OnContainerLoadFinished has created the strategy, and again after
            // Dispose.
            return m_testWriterStrategy?.GetTest();
        }
        public void Dispose()
        {
            if (m_testWriterStrategy != null && m_testWriterStrategy is IDisposable)
            {
                ((IDisposable)m_testWriterStrategy).Dispose();
            }
            m_testWriterStrategy = null;
            // Assigning through the property runs its setter, which unsubscribes OnCalculated.
            this.CalculationService = null;
        }

        protected void fireWriteTestEvent()
        {
            if (this.WriteTest != null) this.WriteTest(this, EventArgs.Empty);
        }

        public void OnContainerLoadFinished(IServiceProvider container)
        {
            this.m_serviceProvider = container.ThrowIfNull(nameof(container));
            // If this returns null, nothing is subscribed and WriteTest is never raised.
            this.CalculationService = container.GetService<ICalculationService>();
            m_testWriterStrategy = new TestWriterStrategyFactory(container);
        }

        private void OnCalculated(object sender, EventArgs e)
        {
            fireWriteTestEvent();
        }
    }

    public class TestWriterServiceFactory : IServiceFactory
    {
        public IService CreateService()
        {
            return new TestWriterService();
        }
    }
}
