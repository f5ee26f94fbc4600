namespace RalroTia.Validation
{
    using System;
    using System.Linq.Expressions;
    using System.ComponentModel;
    using FluentValidation.Internal;
    using Hardcodet.Util.Dependencies;
    using FentaVan.Extensions;

    /// <summary>
    /// Buffers the value of a bound member and notifies about its changes.
    /// </summary>
    internal class BackgroundTrigger : AbstractNotifyPropertyChanged
    {
        private static readonly PropertyChangedEventArgs m_pufferArgs = EventExtensions.CreatePropertyChangedArgs<BackgroundTrigger>(o => o.Puffer);
        private object m_puffer;
        private readonly LambdaBinding m_binding;

        /// <summary>
        /// Initializes a new instance of the <see cref="BackgroundTrigger" /> class.
        /// </summary>
        /// <param name="memberSelector">The relative expression.</param>
        public BackgroundTrigger(Expression<Func<object>> memberSelector)
        {
            // The name is the dotted member path of the selector, used only as a label for this
            // trigger.
            this.Name = PropertyChain.FromExpression(memberSelector).BuildPropertyName(string.Empty);
            // One-way binding writes the source value into Puffer whenever the bound member
            // changes; the binding must be kept in a field so it stays alive.
            this.m_binding = LambdaBinding.BindOneWay(
                memberSelector,
                () => this.Puffer);
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the puffer.
        /// </summary>
        /// <value>
        /// The puffer.
        /// </value>
        public object Puffer
        {
            get
            {
                return this.m_puffer;
            }

            set
            {
                // Value equality suppresses notifications when the bound member is reassigned an
                // equal value.
                if (!object.Equals(this.m_puffer, value))
                {
                    this.m_puffer = value;
                    this.firePropertyChangedEvent(m_pufferArgs);
                }
            }
        }
    }
}
