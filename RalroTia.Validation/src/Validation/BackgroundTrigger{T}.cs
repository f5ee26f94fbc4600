namespace RalroTia.Validation
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using FentaVan.Extensions;
    using FluentValidation.Internal;
    using Hardcodet.Util.Dependencies;

    /// <summary>
    /// Buffers the value of a bound member and forwards its property changes.
    /// </summary>
    internal class BackgroundTrigger<T> : AbstractNotifyPropertyChanged where T : INotifyPropertyChanged
    {
        private static readonly PropertyChangedEventArgs m_pufferArgs = EventExtensions.CreatePropertyChangedArgs<BackgroundTrigger<T>>(o => o.Puffer);
        private T m_puffer;
        private readonly LambdaBinding m_binding;

        /// <summary>
        /// Initializes a new instance of the <see cref="BackgroundTrigger{T}" /> class.
        /// </summary>
        /// <param name="memberSelector">The relative expression.</param>
        public BackgroundTrigger(Expression<Func<T>> memberSelector)
        {
            this.Name = PropertyChain.FromExpression(memberSelector).BuildPropertyName(string.Empty);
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
        public T Puffer
        {
            get
            {
                return this.m_puffer;
            }

            set
            {
                // Unlike the non-generic trigger, this one also relays property changes raised
                // inside the buffered object.
                if (!object.Equals(this.m_puffer, value))
                {
                    // Unsubscribing from the old object first prevents a replaced model from still
                    // triggering validation.
                    if(this.m_puffer != null)
                    {
                        this.m_puffer.RemoveHandler(this.OnPufferChanged);
                    }

                    this.m_puffer = value;

                    // The new object is subscribed before Puffer is announced, so listeners see
                    // inner changes from then on.
                    if (this.m_puffer != null)
                    {
                        this.m_puffer.AddHandler(this.OnPufferChanged);
                    }

                    this.firePropertyChangedEvent(m_pufferArgs);
                }
            }
        }

        /// <summary>
        /// Called when [puffer changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnPufferChanged(object sender, PropertyChangedEventArgs e)
        {
            // Inner property changes are forwarded with their original arguments, so listeners
            // receive the inner property name rather than Puffer.
            this.firePropertyChangedEvent(e);
        }
    }
}
