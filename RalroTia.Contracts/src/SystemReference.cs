/*
 * Produces a stud-rail reference string in one of three forms, chosen by which constructor runs:
 * the older four-part code, a plain-text description, or the SF- code. GetSystemReference_Old
 * picks between the first two by region, and ToString returns the stored string.
 */
using System;
using SellaVia.Common;
using RalroTia.Contracts;
using RalroTia;

namespace RalroTia
{
    public class SystemReference
    {
        string m_Reference = string.Empty;

        public SystemReference(string studiameter, string studNr, string studHeight, string rail, string code)
        {
            // PadLeft only lengthens, so values already at or above the width pass through
            // unchanged.
            studNr = studNr.PadLeft(2, '0');
            studHeight = studHeight.PadLeft(4, '0');
            rail = rail.PadLeft(4, '0');

            var crypter = new RalroTiaEncrypt_Old(studiameter, studNr, studHeight, rail, code);
            m_Reference = string.Join("-", new string[] { crypter.CodeEncrypted(1),
                                                        crypter.CodeEncrypted(2),
                                                        crypter.CodeEncrypted(3),
                                                        crypter.CodeEncrypted(4)});
        }

        public SystemReference(string studiameter, string studNr, string studHeight, string rail, double studDistance)
        {
            // Plain-text form with the distance printed without decimals, for example "Weltetor
            // SF10 x 0125, 8 @ 150 c/c, 1200 long".
            m_Reference = string.Format("Weltetor SF{0} x {1}, {2} @ {3:0} c/c, {4} long", studiameter, studHeight, studNr, studDistance, rail);
        }

        /// <summary>
        /// Delegates to RalroTiaEncrypt, which throws NotImplementedException for an unlisted
        /// diameter.
        /// </summary>
        public SystemReference(int studDia, int nStuds, double studHeight, double sr0, double sr)
        {
            m_Reference = new RalroTiaEncrypt(studDia, nStuds, studHeight, sr0, sr).Reference;
        }

        public static bool UseTheOldMethod { get; set; }

        public string Reference => m_Reference;


        /// <summary>
        /// Australia gets the plain-text form and the United Kingdom gets the coded form, with the
        /// code taken from sr0Factor. Every other region returns null, so callers must check the
        /// result.
        /// </summary>
        public static SystemReference GetSystemReference_Old(string studDia, string studNr, string studHeight, string railLength, ERegion region, double sr0Factor, double studDistance)
        {
            switch (region)
            {
                case ERegion.Australia:

                    return new SystemReference(studDia, studNr, studHeight, railLength, studDistance);

                case ERegion.UnitedKingdom:
                    string code;
                    // The 0.001 tolerance absorbs floating-point error: 0.3004 selects EC03d,
                    // while 0.4 matches neither value and throws.
                    if (Math.Abs(sr0Factor - 0.3) < 0.001)
                    {
                        code = "EC03d";
                    }
                    else if (Math.Abs(sr0Factor - 0.5) < 0.001)
                    {
                        code = "EC05d";
                    }
                    else
                    {
                        throw new ArgumentException("Der Abstand zum ersten Anker muss angegeben werden");
                    }

                    return new SystemReference(studDia, studNr, studHeight, railLength, code);

                default:
                    return null;
            }
        }

        public static SystemReference GetSystemReference(int studDia, int nStuds, double studHeight, double sr0, double sr)
        {
            return new SystemReference(studDia, nStuds, studHeight, sr0, sr);
        }

        public override string ToString()
        {
            return Reference;
        }
    }
}
