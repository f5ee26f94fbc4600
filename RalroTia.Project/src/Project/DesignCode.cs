using System;
using RalroTia.Contracts;

namespace RalroTia.Project
{
    /// <summary>
    ///     Represents a class implementing <classref cref="IDesignCode" />.
    /// </summary>
    /// <seealso cref="IDesignCode" />
    internal class DesignCode : IDesignCode
    {
        private readonly EDesignCode m_id;
        private readonly string m_name;
        private readonly int m_countryCode;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DesignCode" /> class.
        /// </summary>
        /// <param name="id">
        ///     The identifier.
        ///     <cp>EDesignCode id</cp>
        ///     ,
        ///     <cb>in</cb>
        ///     <rb>yes</rb>
        ///     ,
        ///     <rq>yes</rq>
        /// </param>
        /// <param name="name">
        ///     The name.
        ///     <cp>string name</cp>
        ///     ,
        ///     <cb>in</cb>
        ///     <rb>yes</rb>
        ///     ,
        ///     <rq>yes</rq>
        /// </param>
        /// <param name="countryCode">
        ///     The country code.
        ///     <cp>in countryCode</cp>
        ///     ,
        ///     <cb>in</cb>
        ///     <rb>yes</rb>
        ///     ,
        ///     <rq>yes</rq>
        /// </param>
        public DesignCode(EDesignCode id, string name, int countryCode)
        {
            // A null, empty or whitespace-only name is rejected. Id and country code are not
            // checked.
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            m_id = id;
            m_name = name;
            m_countryCode = countryCode;
        }
        #region Implementation of IDesignCode

        /// <summary>
        ///     Refs: XSC_RALROTIA: Otto.Design_Code
        /// </summary>
        public EDesignCode Id => m_id;

        /// <summary>
        /// Refs: XSC_RALROTIA: Otto.Design_Name
        /// </summary>
        public string Name => m_name;

        /// <summary>
        /// Refs: XSC_RALROTIA: Otto.Country_Code
        /// </summary>
        public int CountryCode => m_countryCode;

        #endregion
    }
}
