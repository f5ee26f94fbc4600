/*
 * Chooses a concrete test-writing strategy from the design code of the view controller's current
 * model, and forwards GetTest to it. The constructor attaches itself to the view controller as a
 * view and makes a first choice. ModelPropertyChanged repeats the choice when the model or its
 * design code changes. Each concrete strategy gets the same service provider.
 */
namespace RalroTia.TestWriter
{
    using FentaVan.Extensions;
    using SellaVia.Common;
    using SellaVia.TestWriter.Contracts;
    using RalroTia.Contracts;
    using System;
    using System.ComponentModel;

    internal class TestWriterStrategyFactory : ITestWriterStrategy, IView
    {
        IViewController m_viewController;
        IServiceProvider m_serviceProvider;

        /// <summary>
        /// 根据当前的活动图纸，选择使用的策略。
        /// 构造策略
        /// </summary>
        /// <param name="serviceContainer"></param>
        public TestWriterStrategyFactory(IServiceProvider serviceContainer)
        {
            m_serviceProvider = serviceContainer;
            m_viewController = serviceContainer.GetService<RalroTia.Services.IViewController>();
            m_viewController?.Attach(this);
            // SetStrategy reads the view controller's model, so it runs only when a controller was
            // found. Otherwise CurrentStrategy stays null.
            if (m_viewController != null) SetStrategy();
        }

        private ITestWriterStrategy CurrentStrategy { get; set; }
        public void Dispose()
        {
            m_viewController = null;
        }

        public void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;
            // Only the names Model and DesignCode trigger a new choice, and any other property
            // change is ignored.
            switch (propertyName)
            {
                case nameof(IController.Model):
                case nameof(IPosition.DesignCode):
                    this.SetStrategy();
                    break;
            }
        }

        public string GetTest()
        {
            if (CurrentStrategy != null) return CurrentStrategy.GetTest();
            // Callers get an empty string, not null, when no position model is active or the
            // design code has no strategy.
            return string.Empty;
        }

        private void SetStrategy()

        {
            // Assumes the model implements IPosition; any other model type, or no model, clears
            // the strategy.
            var model = this.m_viewController.Model as IPosition;
            if (model == null) { CurrentStrategy = null; return; }
            var designCode = model.DesignCode;
            // For example, a change from EC2UK to AS3600 replaces the EC2 instance with a new
            // AS3600 one. A later DesignCode notification that is still AS3600 keeps that
            // instance.
            switch (designCode)
            {
                case EDesignCode.EC2UK:
                    // EC2UK uses the EC2 strategy; the type check keeps the existing instance
                    // when the code is unchanged.
                    if (!(CurrentStrategy is TestWriterStrategy_EC2))
                    {
                        this.CurrentStrategy = new TestWriterStrategy_EC2(m_serviceProvider);
                    }
                    break;
                case EDesignCode.AS3600:
                    if (!(this.CurrentStrategy is TestWriterStrategy_AS3600))
                    {
                        this.CurrentStrategy = new TestWriterStrategy_AS3600(m_serviceProvider);
                    }
                    break;
                case EDesignCode.ACI318:
                    if (!(this.CurrentStrategy is TestWriterStrategy_ACI318))
                    {
                        this.CurrentStrategy = new TestWriterStrategy_ACI318(m_serviceProvider);
                    }
                    break;
                // Any design code without a case here clears the strategy.
                default:
                    CurrentStrategy = null;
                    return;
            }

        }
    }
}
