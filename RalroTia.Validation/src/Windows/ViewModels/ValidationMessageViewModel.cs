namespace RalroTia.Windows.ViewModels
{
    using FentaVan.Windows.ViewModels;
    using RalroTia.Validation;
    using System;

    /// <summary>
    /// Provides methods and properties to interact with the view.
    /// </summary>
    internal class ValidationMessageViewModel : AbstractControlViewModel
    {
        /// <summary>
        /// The icon path is fixed at construction; a later change to the state object does not
        /// update the icon.
        /// </summary>
        private readonly string m_imageSource;
        private readonly string m_message;

        /// <summary>
        /// Prevents a default instance of the <see cref="ValidationMessageViewModel"/> class from being created.
        /// </summary>
        private ValidationMessageViewModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationMessageViewModel"/> class.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="message">The message.</param>
        public ValidationMessageViewModel(IValidationState state, string message)
            : this()
        {
            // An unknown status throws here, so every status value a validator can attach must
            // have a case below.
            this.m_imageSource = this.GetImageSource(state);
            this.m_message = message;
        }

        /// <summary>
        /// Gets the image source.
        /// </summary>
        /// <value>
        /// The image source.
        /// </value>
        public string ImageSource
        {
            get
            {
                return this.m_imageSource;
            }
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message
        {
            get
            {
                return this.m_message;
            }
        }

        /// <summary>
        /// Gets the image source for the state.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <returns></returns>
        private string GetImageSource(IValidationState state)
        {
            // A failure without custom state gets no icon rather than an exception.
            if (state == null)
            {
                return null;
            }

            switch (state.State)
            {
                case EValidationStatus.Error:
                    return @"/RalroTia.Validation;component/Windows/Images/error.png";
                case EValidationStatus.Warning:
                    return @"/RalroTia.Validation;component/Windows/Images/warning.png";
                case EValidationStatus.Hint:
                    return @"/RalroTia.Validation;component/Windows/Images/hint.png";
                default:
                    // Any status beyond the three handled ones makes constructing the message view
                    // model throw.
                    throw new ArgumentException("Invalid state");
            }
        }
    }
}
