/*
 * Turns stud-rail figures into short reference strings and back. Each number is written in base
 * 30, one table character per digit, and the table column comes from the last decimal digit of a
 * second number, so the same figure is written differently depending on its companion.
 * RalroTiaEncrypt builds the hyphenated SF- reference from five figures. RalroTiaDecrypt splits
 * such a string and recovers the figures in a fixed order, because later columns depend on earlier
 * results. It then re-encodes them and sets CodeOK only if the rebuilt string equals the input.
 * RalroTiaEncrypt_Old builds a separate four-part reference whose columns also depend on a numeric
 * code.
 */
using SellaVia.Math;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia
{
    /// <summary>
    /// Holds what encoder and decoder share: the character table, the five figures, and the
    /// digit-sum, diameter and base-30 routines. Both directions must apply these identically for a
    /// round trip to match.
    /// </summary>
    class RalroTiaDecryptEncryptBase
    {
        /// <summary>
        /// Highest row index, so the table has 31 rows.
        /// </summary>
        protected const int Keys = 30;
        /// <summary>
        /// Indexed [row, column]. The row is a base-30 digit value and the column is a decimal
        /// digit that selects one alphabet. Each instance fills its own copy.
        /// </summary>
        protected char[,] CodeKey = new char[Keys + 1, 10 + 1];

        public RalroTiaDecryptEncryptBase()
        {
            // The table is filled before any derived constructor body runs, so subclasses can
            // encode or decode immediately.
            this.SetCodeKey();
        }

        /// <summary>
        /// The five figures a reference carries. The encoder sets them from its arguments and the
        /// decoder from the parsed string. Digit sums of some of them choose the column used for
        /// others.
        /// </summary>
        public int dSF { get; protected set; }
        public int ntSF { get; protected set; }
        public int hSF { get; protected set; }
        public int s0SF { get; protected set; }
        public int s1SF { get; protected set; }

        /// <summary>
        /// Fills every cell of columns 0 to 10. Editing a cell changes every string produced with
        /// that column, and strings written before the edit may no longer read back to the same
        /// figures.
        /// </summary>
        protected void SetCodeKey()
        {
            CodeKey[0, 0] = '4';
            CodeKey[1, 0] = 'V';
            CodeKey[2, 0] = 'K';
            CodeKey[3, 0] = 'E';
            CodeKey[4, 0] = '6';
            CodeKey[5, 0] = '8';
            CodeKey[6, 0] = 'X';
            CodeKey[7, 0] = 'S';
            CodeKey[8, 0] = '9';
            CodeKey[9, 0] = 'A';
            CodeKey[10, 0] = 'H';
            CodeKey[11, 0] = 'W';
            CodeKey[12, 0] = '5';
            CodeKey[13, 0] = 'D';
            CodeKey[14, 0] = 'M';
            CodeKey[15, 0] = 'U';
            CodeKey[16, 0] = '7';
            CodeKey[17, 0] = 'R';
            CodeKey[18, 0] = 'G';
            CodeKey[19, 0] = 'Y';
            CodeKey[20, 0] = 'L';
            CodeKey[21, 0] = 'P';
            CodeKey[22, 0] = '1';
            CodeKey[23, 0] = 'Z';
            CodeKey[24, 0] = 'F';
            CodeKey[25, 0] = '3';
            CodeKey[26, 0] = 'N';
            CodeKey[27, 0] = '2';
            CodeKey[28, 0] = 'C';
            CodeKey[29, 0] = 'B';
            CodeKey[30, 0] = 'T';

            CodeKey[0, 1] = 'Z';
            CodeKey[1, 1] = '1';
            CodeKey[2, 1] = '2';
            CodeKey[3, 1] = '3';
            CodeKey[4, 1] = '4';
            CodeKey[5, 1] = '5';
            CodeKey[6, 1] = '6';
            CodeKey[7, 1] = '7';
            CodeKey[8, 1] = '8';
            CodeKey[9, 1] = '9';
            CodeKey[10, 1] = 'A';
            CodeKey[11, 1] = 'B';
            CodeKey[12, 1] = 'C';
            CodeKey[13, 1] = 'D';
            CodeKey[14, 1] = 'E';
            CodeKey[15, 1] = 'F';
            CodeKey[16, 1] = 'G';
            CodeKey[17, 1] = 'H';
            CodeKey[18, 1] = 'K';
            CodeKey[19, 1] = 'L';
            CodeKey[20, 1] = 'M';
            CodeKey[21, 1] = 'N';
            CodeKey[22, 1] = 'P';
            CodeKey[23, 1] = 'R';
            CodeKey[24, 1] = 'S';
            CodeKey[25, 1] = 'T';
            CodeKey[26, 1] = 'U';
            CodeKey[27, 1] = 'V';
            CodeKey[28, 1] = 'W';
            CodeKey[29, 1] = 'X';
            CodeKey[30, 1] = 'Y';

            CodeKey[0, 2] = 'V';
            CodeKey[1, 2] = 'N';
            CodeKey[2, 2] = 'H';
            CodeKey[3, 2] = 'L';
            CodeKey[4, 2] = 'G';
            CodeKey[5, 2] = '6';
            CodeKey[6, 2] = '2';
            CodeKey[7, 2] = 'U';
            CodeKey[8, 2] = '8';
            CodeKey[9, 2] = 'C';
            CodeKey[10, 2] = 'D';
            CodeKey[11, 2] = 'Z';
            CodeKey[12, 2] = '7';
            CodeKey[13, 2] = 'X';
            CodeKey[14, 2] = 'P';
            CodeKey[15, 2] = '5';
            CodeKey[16, 2] = 'E';
            CodeKey[17, 2] = 'B';
            CodeKey[18, 2] = 'Y';
            CodeKey[19, 2] = 'F';
            CodeKey[20, 2] = 'T';
            CodeKey[21, 2] = '1';
            CodeKey[22, 2] = '4';
            CodeKey[23, 2] = 'A';
            CodeKey[24, 2] = '9';
            CodeKey[25, 2] = 'R';
            CodeKey[26, 2] = 'S';
            CodeKey[27, 2] = 'W';
            CodeKey[28, 2] = 'K';
            CodeKey[29, 2] = '3';
            CodeKey[30, 2] = 'M';

            CodeKey[0, 3] = 'C';
            CodeKey[1, 3] = 'U';
            CodeKey[2, 3] = 'V';
            CodeKey[3, 3] = 'P';
            CodeKey[4, 3] = '3';
            CodeKey[5, 3] = 'G';
            CodeKey[6, 3] = 'H';
            CodeKey[7, 3] = 'X';
            CodeKey[8, 3] = 'Z';
            CodeKey[9, 3] = 'M';
            CodeKey[10, 3] = 'D';
            CodeKey[11, 3] = '4';
            CodeKey[12, 3] = 'T';
            CodeKey[13, 3] = '8';
            CodeKey[14, 3] = 'A';
            CodeKey[15, 3] = 'L';
            CodeKey[16, 3] = 'N';
            CodeKey[17, 3] = '2';
            CodeKey[18, 3] = 'W';
            CodeKey[19, 3] = 'Y';
            CodeKey[20, 3] = 'F';
            CodeKey[21, 3] = 'B';
            CodeKey[22, 3] = 'E';
            CodeKey[23, 3] = 'R';
            CodeKey[24, 3] = '5';
            CodeKey[25, 3] = '6';
            CodeKey[26, 3] = '1';
            CodeKey[27, 3] = '9';
            CodeKey[28, 3] = '7';
            CodeKey[29, 3] = 'K';
            CodeKey[30, 3] = 'S';

            CodeKey[0, 4] = 'X';
            CodeKey[1, 4] = '8';
            CodeKey[2, 4] = 'U';
            CodeKey[3, 4] = '4';
            CodeKey[4, 4] = 'K';
            CodeKey[5, 4] = '6';
            CodeKey[6, 4] = '9';
            CodeKey[7, 4] = '2';
            CodeKey[8, 4] = 'E';
            CodeKey[9, 4] = 'A';
            CodeKey[10, 4] = '7';
            CodeKey[11, 4] = 'W';
            CodeKey[12, 4] = 'P';
            CodeKey[13, 4] = 'F';
            CodeKey[14, 4] = 'B';
            CodeKey[15, 4] = '3';
            CodeKey[16, 4] = 'S';
            CodeKey[17, 4] = '5';
            CodeKey[18, 4] = 'H';
            CodeKey[19, 4] = 'V';
            CodeKey[20, 4] = '1';
            CodeKey[21, 4] = 'L';
            CodeKey[22, 4] = 'N';
            CodeKey[23, 4] = 'M';
            CodeKey[24, 4] = 'Z';
            CodeKey[25, 4] = 'Y';
            CodeKey[26, 4] = 'D';
            CodeKey[27, 4] = 'T';
            CodeKey[28, 4] = 'C';
            CodeKey[29, 4] = 'G';
            CodeKey[30, 4] = 'R';

            CodeKey[0, 5] = 'H';
            CodeKey[1, 5] = 'D';
            CodeKey[2, 5] = 'T';
            CodeKey[3, 5] = 'M';
            CodeKey[4, 5] = 'G';
            CodeKey[5, 5] = 'X';
            CodeKey[6, 5] = 'C';
            CodeKey[7, 5] = '1';
            CodeKey[8, 5] = 'S';
            CodeKey[9, 5] = 'F';
            CodeKey[10, 5] = 'Y';
            CodeKey[11, 5] = 'W';
            CodeKey[12, 5] = '7';
            CodeKey[13, 5] = 'Z';
            CodeKey[14, 5] = 'P';
            CodeKey[15, 5] = '3';
            CodeKey[16, 5] = 'R';
            CodeKey[17, 5] = '6';
            CodeKey[18, 5] = 'E';
            CodeKey[19, 5] = '9';
            CodeKey[20, 5] = 'K';
            CodeKey[21, 5] = '4';
            CodeKey[22, 5] = '2';
            CodeKey[23, 5] = 'V';
            CodeKey[24, 5] = 'L';
            CodeKey[25, 5] = '8';
            CodeKey[26, 5] = 'A';
            CodeKey[27, 5] = 'N';
            CodeKey[28, 5] = '5';
            CodeKey[29, 5] = 'B';
            CodeKey[30, 5] = 'U';

            CodeKey[0, 6] = 'G';
            CodeKey[1, 6] = 'F';
            CodeKey[2, 6] = 'D';
            CodeKey[3, 6] = '1';
            CodeKey[4, 6] = 'V';
            CodeKey[5, 6] = '7';
            CodeKey[6, 6] = 'L';
            CodeKey[7, 6] = 'U';
            CodeKey[8, 6] = '2';
            CodeKey[9, 6] = '6';
            CodeKey[10, 6] = 'M';
            CodeKey[11, 6] = 'R';
            CodeKey[12, 6] = 'C';
            CodeKey[13, 6] = 'H';
            CodeKey[14, 6] = '4';
            CodeKey[15, 6] = 'S';
            CodeKey[16, 6] = 'A';
            CodeKey[17, 6] = 'K';
            CodeKey[18, 6] = '8';
            CodeKey[19, 6] = 'X';
            CodeKey[20, 6] = 'Y';
            CodeKey[21, 6] = 'N';
            CodeKey[22, 6] = '9';
            CodeKey[23, 6] = 'T';
            CodeKey[24, 6] = 'W';
            CodeKey[25, 6] = '3';
            CodeKey[26, 6] = '5';
            CodeKey[27, 6] = 'Z';
            CodeKey[28, 6] = 'B';
            CodeKey[29, 6] = 'E';
            CodeKey[30, 6] = 'P';

            CodeKey[0, 7] = 'N';
            CodeKey[1, 7] = '6';
            CodeKey[2, 7] = 'G';
            CodeKey[3, 7] = 'K';
            CodeKey[4, 7] = 'Y';
            CodeKey[5, 7] = 'Z';
            CodeKey[6, 7] = 'D';
            CodeKey[7, 7] = '2';
            CodeKey[8, 7] = '8';
            CodeKey[9, 7] = 'E';
            CodeKey[10, 7] = 'H';
            CodeKey[11, 7] = 'P';
            CodeKey[12, 7] = 'A';
            CodeKey[13, 7] = '9';
            CodeKey[14, 7] = 'M';
            CodeKey[15, 7] = '4';
            CodeKey[16, 7] = 'L';
            CodeKey[17, 7] = 'U';
            CodeKey[18, 7] = 'R';
            CodeKey[19, 7] = 'F';
            CodeKey[20, 7] = '7';
            CodeKey[21, 7] = '3';
            CodeKey[22, 7] = 'W';
            CodeKey[23, 7] = 'S';
            CodeKey[24, 7] = 'V';
            CodeKey[25, 7] = 'B';
            CodeKey[26, 7] = 'X';
            CodeKey[27, 7] = '5';
            CodeKey[28, 7] = 'C';
            CodeKey[29, 7] = '1';
            CodeKey[30, 7] = 'T';

            CodeKey[0, 8] = 'P';
            CodeKey[1, 8] = 'S';
            CodeKey[2, 8] = '6';
            CodeKey[3, 8] = 'M';
            CodeKey[4, 8] = 'B';
            CodeKey[5, 8] = 'U';
            CodeKey[6, 8] = 'Y';
            CodeKey[7, 8] = 'H';
            CodeKey[8, 8] = '7';
            CodeKey[9, 8] = 'G';
            CodeKey[10, 8] = 'K';
            CodeKey[11, 8] = 'E';
            CodeKey[12, 8] = 'X';
            CodeKey[13, 8] = 'T';
            CodeKey[14, 8] = '2';
            CodeKey[15, 8] = 'V';
            CodeKey[16, 8] = 'L';
            CodeKey[17, 8] = 'Z';
            CodeKey[18, 8] = '4';
            CodeKey[19, 8] = '9';
            CodeKey[20, 8] = 'W';
            CodeKey[21, 8] = 'R';
            CodeKey[22, 8] = 'N';
            CodeKey[23, 8] = 'F';
            CodeKey[24, 8] = '8';
            CodeKey[25, 8] = 'D';
            CodeKey[26, 8] = 'A';
            CodeKey[27, 8] = '3';
            CodeKey[28, 8] = '5';
            CodeKey[29, 8] = 'C';
            CodeKey[30, 8] = '1';

            CodeKey[0, 9] = '4';
            CodeKey[1, 9] = 'M';
            CodeKey[2, 9] = 'E';
            CodeKey[3, 9] = '7';
            CodeKey[4, 9] = '5';
            CodeKey[5, 9] = 'L';
            CodeKey[6, 9] = 'N';
            CodeKey[7, 9] = 'B';
            CodeKey[8, 9] = 'H';
            CodeKey[9, 9] = 'D';
            CodeKey[10, 9] = 'C';
            CodeKey[11, 9] = 'G';
            CodeKey[12, 9] = 'F';
            CodeKey[13, 9] = '9';
            CodeKey[14, 9] = '8';
            CodeKey[15, 9] = 'X';
            CodeKey[16, 9] = 'U';
            CodeKey[17, 9] = 'S';
            CodeKey[18, 9] = '1';
            CodeKey[19, 9] = 'Y';
            CodeKey[20, 9] = 'P';
            CodeKey[21, 9] = '6';
            CodeKey[22, 9] = 'R';
            CodeKey[23, 9] = 'K';
            CodeKey[24, 9] = 'A';
            CodeKey[25, 9] = 'T';
            CodeKey[26, 9] = 'W';
            CodeKey[27, 9] = '2';
            CodeKey[28, 9] = 'V';
            CodeKey[29, 9] = 'Z';
            CodeKey[30, 9] = '3';

            CodeKey[0, 10] = '9';
            CodeKey[1, 10] = '3';
            CodeKey[2, 10] = '6';
            CodeKey[3, 10] = '8';
            CodeKey[4, 10] = '7';
            CodeKey[5, 10] = 'G';
            CodeKey[6, 10] = 'T';
            CodeKey[7, 10] = 'V';
            CodeKey[8, 10] = 'U';
            CodeKey[9, 10] = '1';
            CodeKey[10, 10] = 'H';
            CodeKey[11, 10] = 'C';
            CodeKey[12, 10] = 'K';
            CodeKey[13, 10] = '4';
            CodeKey[14, 10] = 'E';
            CodeKey[15, 10] = 'F';
            CodeKey[16, 10] = 'B';
            CodeKey[17, 10] = 'X';
            CodeKey[18, 10] = 'N';
            CodeKey[19, 10] = '5';
            CodeKey[20, 10] = 'R';
            CodeKey[21, 10] = 'D';
            CodeKey[22, 10] = 'W';
            CodeKey[23, 10] = 'Y';
            CodeKey[24, 10] = 'L';
            CodeKey[25, 10] = 'M';
            CodeKey[26, 10] = 'P';
            CodeKey[27, 10] = 'S';
            CodeKey[28, 10] = 'Z';
            CodeKey[29, 10] = '2';
            CodeKey[30, 10] = 'A';
        }

        /// <summary>
        /// Maps each of the 16 listed diameters to its position 1 to 16 in ascending order; for
        /// example, 25 gives 10. DurchmesserExp is the exact inverse. Any other value throws
        /// NotImplementedException, and both encoders call this before building any part.
        /// </summary>
        protected int DurchmesserRed(int dSF)
        {
            switch (dSF)
            {
                case 8: return 1;
                case 10: return 2;
                case 12: return 3;
                case 14: return 4;
                case 16: return 5;
                case 18: return 6;
                case 20: return 7;
                case 22: return 8;
                case 24: return 9;
                case 25: return 10;
                case 26: return 11;
                case 30: return 12;
                case 32: return 13;
                case 34: return 14;
                case 40: return 15;
                case 50: return 16;
                default:
                    throw new NotImplementedException(string.Format("The anchor diameter {0} is unknown!", dSF));
            }
        }

        /// <summary>
        /// Decimal digit sum via the string form: 125 gives 1 + 2 + 5 = 8, and 0 gives 0. The
        /// argument must be non-negative, because the '-' of a negative number makes
        /// Convert.ToInt32 throw FormatException.
        /// </summary>
        protected int Quersumme(int iNumber)
        {
            string strNumber = iNumber.ToString();
            iNumber = 0;
            List<int> dgNumbers = new List<int>();

            foreach (char digit in strNumber)
            {
                dgNumbers.Add(Convert.ToInt32(digit.ToString()));
            }

            foreach (int dgNumber in dgNumbers)
            {
                iNumber += dgNumber;
            }
            return iNumber;
        }

        /// <summary>
        /// Writes x in base 30, most significant digit first, using column n % 10 for every digit.
        /// Example with n = 2, x = 100: 100 % 30 = 10 with quotient 3, then 3 % 30 = 3 with
        /// quotient 0. That yields CodeKey[10, 2] and then CodeKey[3, 2], which are reversed to
        /// give CodeKey[3, 2] followed by CodeKey[10, 2]. The length depends only on x: 0 to 29
        /// give one character, up to 899 give two, and any int gives at most seven. Both n and x
        /// must be non-negative, or the index falls outside the array.
        /// </summary>
        protected string SetCode(int n, int x)
        {
            int digit;
            var result = string.Empty;
            digit = n % 10;

            int h, l;
            int l0 = x;
            result = "";

            int i = 1;
            // Quotient by 30 rounded down. The loop runs while a higher digit remains, and i caps
            // it at 99 rounds, which an int never reaches.
            l = MathPlus.RoundDown<int>(l0 / (double)30, 0);
            while ((l > 0) & (i < 100))
            {
                h = l0 % 30;
                result += this.CodeKey[h, digit].ToString();
                l0 = l;
                l = MathPlus.RoundDown<int>(l0 / (double)30, 0);
                i += 1;
            }
            // The highest digit, which is also the only one when x is below 30; x = 0 yields the
            // single character at row 0.
            h = l0 % 30;
            result += this.CodeKey[h, digit].ToString();

            return new string(result.Reverse().ToArray());
        }
    }

    /// <summary>
    /// Builds the SF- reference. It first rounds the three double inputs to int, so the decoder's
    /// integer results can reproduce the same string.
    /// </summary>
    class RalroTiaEncrypt : RalroTiaDecryptEncryptBase
    {
        public string Reference { get; private set; }

        public RalroTiaEncrypt(int studDia, int nStuds, double studHeight, double sr0, double sr)
        {
            this.dSF = studDia;
            this.ntSF = nStuds;
            this.hSF = studHeight.Round<int>();
            this.s0SF = sr0.Round<int>();
            this.s1SF = sr.Round<int>();

            this.EncodeSF();
        }

        /// <summary>
        /// Layout is SF- A B - C L D E - F G. A codes the diameter position, B the height and C the
        /// stud count. L is one digit giving the length of F, D and E are check codes of digit
        /// sums, F codes s0SF and G codes s1SF. Only A, C and L have a fixed width, which is how
        /// RalroTiaDecrypt finds the boundaries.
        /// </summary>
        private void EncodeSF()
        {
            int durchmesserRed = this.DurchmesserRed(this.dSF);

            // Reference starts null, and string concatenation treats null as empty, so the result
            // begins with SF-.
            Reference += "SF-";
            // The position is 1 to 16, below 30, so this is exactly one character, which the
            // decoder relies on.
            Reference += this.SetCode(this.ntSF, durchmesserRed);
            Reference += this.SetCode(this.Quersumme(this.dSF), this.hSF);
            // Column 2 is fixed, so the decoder can read the stud count before anything else. It
            // reads one character, so a round trip needs a stud count below 30.
            Reference += "-" + this.SetCode(2, this.ntSF);
            // Only the length of this code is kept. Length depends on the value, not the column,
            // so it equals the length of the s0SF code written after the next hyphen. Since an int
            // needs at most seven characters, this is always one digit.
            Reference += this.SetCode(this.ntSF, this.s0SF).Length.ToString();
            // RalroTiaDecrypt skips this part and the next; they take part only in its final
            // string comparison.
            Reference += this.SetCode(this.Quersumme(this.dSF), this.Quersumme(this.s0SF));
            Reference += this.SetCode(this.Quersumme(this.hSF), this.Quersumme(this.s1SF));
            Reference += "-" + this.SetCode(this.Quersumme(this.dSF), this.s0SF);
            Reference += this.SetCode(this.ntSF, this.s1SF);
        }
    }

    /// <summary>
    /// Builds the older four-part reference from the stud diameter, the stud count, the stud
    /// height and the rail length, which the caller pads to fixed widths, and a code such as
    /// EC03d or EC05d that names the first-stud factor. Every part is written in base 30 with an
    /// alphabet column chosen by the code's number, so the same rail gives another reference
    /// under the other code. The fourth part is a check over the other three.
    /// </summary>
    class RalroTiaEncrypt_Old : RalroTiaDecryptEncryptBase
    {
        /// <summary>
        /// The four codes, computed once in the constructor; index 0 holds part 1.
        /// </summary>
        private readonly string[] m_parts;

        public RalroTiaEncrypt_Old(string studDia, string studNr, string studHeight, string rail, string code)
        {
            this.dSF = Convert.ToInt32(studDia);
            this.ntSF = Convert.ToInt32(studNr);
            this.hSF = Convert.ToInt32(studHeight);
            int railLength = Convert.ToInt32(rail);
            // Keeps only the digits of code, so EC03d gives 3 and EC05d gives 5. A code with no
            // digits leaves an empty string, which Convert.ToInt32 rejects with FormatException.
            int codeNumber = Convert.ToInt32(new string(code.Where(char.IsDigit).ToArray()));

            // Part 1 for diameter 10 and 8 studs: position 2 × 100 + 8 = 208, which is 6 × 30 +
            // 28, so two characters from column 3 under EC03d. Parts 2 and 3 shift the column by
            // the diameter's digit sum and by the stud count. Part 4 writes the sum of all four
            // digit sums.
            m_parts = new string[]
            {
                this.SetCode(codeNumber, this.DurchmesserRed(this.dSF) * 100 + this.ntSF),
                this.SetCode(codeNumber + this.Quersumme(this.dSF), this.hSF),
                this.SetCode(codeNumber + this.ntSF, railLength),
                this.SetCode(codeNumber, this.Quersumme(this.dSF) + this.Quersumme(this.ntSF) + this.Quersumme(this.hSF) + this.Quersumme(railLength))
            };
        }

        /// <summary>
        /// One of the four parts, counted from 1.
        /// </summary>
        public string CodeEncrypted(int part)
        {
            // part must be 1 to 4; any other value throws IndexOutOfRangeException.
            return m_parts[part - 1];
        }
    }

    /// <summary>
    /// Parses a reference produced by RalroTiaEncrypt, running the whole decode on construction.
    /// Malformed input throws from Substring, Convert.ToInt32 or DurchmesserExp rather than setting
    /// CodeOK to false. A well-formed string with altered characters decodes to other figures and
    /// fails the comparison unless re-encoding reproduces it exactly.
    /// </summary>
    class RalroTiaDecrypt : RalroTiaDecryptEncryptBase
    {
        private string BezeichnungSF;

        /// <summary>
        /// True only when re-encoding the decoded figures rebuilds the input exactly.
        /// </summary>
        public bool CodeOK { get; private set; }

        public RalroTiaDecrypt(string reference)
        {
            this.BezeichnungSF = reference;
            this.DecodeSF();
        }

        public void DecodeSF()
        {
            // Example with one-character parts: for SF-ab-c1de-fg the steps give s1 = a, s2 = b,
            // s3 = c, l0 = 1, s4 = f and s5 = g. The check parts d and e are skipped when the
            // cursor jumps past the third hyphen.
            string sSearchstring = this.BezeichnungSF;
            string s1, s2, s3, s4, s5;

            //läuft bis zum ersten "-"
            int iPosSeparator = this.BezeichnungSF.IndexOf("-");
            // Drops everything up to and including the first hyphen. The prefix itself is checked
            // only by the final comparison.
            sSearchstring = sSearchstring.Substring(iPosSeparator + 1, this.BezeichnungSF.Length - iPosSeparator - 1);

            s1 = sSearchstring.Substring(0, 1);
            sSearchstring = sSearchstring.Substring(1, sSearchstring.Length - 1);
            // läuft bis zum zweiten "-"
            iPosSeparator = sSearchstring.IndexOf("-");
            s2 = sSearchstring.Substring(0, iPosSeparator);
            sSearchstring = sSearchstring.Substring(iPosSeparator + 1, sSearchstring.Length - iPosSeparator - 1);

            s3 = sSearchstring.Substring(0, 1);
            sSearchstring = sSearchstring.Substring(1, sSearchstring.Length - 1);

            // The length digit sits right after the stud-count character; a non-digit here throws
            // FormatException.
            int l0 = Convert.ToInt32(sSearchstring.Substring(0, 1));
            // läuft bis zum dritten "-"
            iPosSeparator = sSearchstring.IndexOf("-");
            sSearchstring = sSearchstring.Substring(iPosSeparator + 1, sSearchstring.Length - iPosSeparator - 1);
            // The l0 characters after the third hyphen form s4 and the rest is s5, so no fourth
            // hyphen is needed.
            s4 = sSearchstring.Substring(0, l0);
            sSearchstring = sSearchstring.Substring(l0, sSearchstring.Length - l0);

            s5 = sSearchstring;

            // Order matters. The stud count comes first, from the fixed column 2, and it selects
            // the column for the diameter and for s5. The diameter's digit sum then selects the
            // columns for the height and for s4.
            this.ntSF = this.GetCode(2, s3);
            this.dSF = this.DurchmesserExp(this.GetCode(this.ntSF, s1));
            this.hSF = this.GetCode(this.Quersumme(this.dSF), s2);
            this.s0SF = this.GetCode(this.Quersumme(this.dSF), s4);
            this.s1SF = this.GetCode(this.ntSF, s5);

            // Re-encoding is the only consistency check. It also covers the prefix and the two
            // skipped check parts, which must match the recomputed ones character for character.
            var decryptedEncrypted = new RalroTiaEncrypt(this.dSF, this.ntSF, this.hSF, this.s0SF, this.s1SF);
            this.CodeOK = (decryptedEncrypted.Reference == this.BezeichnungSF);
        }

        /// <summary>
        /// Returns the row in column Col whose character equals s, searching rows 1 to 30 only; a
        /// miss returns 0.
        /// </summary>
        private int getKeyvalue(int Col, string s)
        {
            for (int i = 1; i <= 30; i++)
            {
                if (s == this.CodeKey[i, Col].ToString())
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Inverse of SetCode. It reads from the last character back, weighting the i-th character
        /// from the right by 30^(i-1), in column n % 10. Continuing the SetCode example, characters
        /// at rows 3 and 10 of column 2 give 10 + 3 × 30 = 100.
        /// </summary>
        private int GetCode(int n, string s1)
        {
            int digit, i;
            string ss1;
            int gGetCode_Ret = 0;
            digit = n % 10;
            ss1 = s1;
            for (i = 1; i <= s1.Length; i++)
            {
                gGetCode_Ret += this.getKeyvalue(digit, ss1.Substring(ss1.Length - 1)) * (int)Math.Pow(30, i - 1);
                // Trimming the last character each round moves the read position one digit left;
                // an empty string returns 0.
                if (ss1.Length > 1) ss1 = ss1.Substring(0, ss1.Length - 1);
            }
            return gGetCode_Ret;
        }

        /// <summary>
        /// Inverse of DurchmesserRed; for example, 10 gives 25. Any value outside 1 to 16, such as
        /// 0 from an unmatched character, throws.
        /// </summary>
        public int DurchmesserExp(int Value)
        {
            switch (Value)
            {
                case 1: return 8;
                case 2: return 10;
                case 3: return 12;
                case 4: return 14;
                case 5: return 16;
                case 6: return 18;
                case 7: return 20;
                case 8: return 22;
                case 9: return 24;
                case 10: return 25;
                case 11: return 26;
                case 12: return 30;
                case 13: return 32;
                case 14: return 34;
                case 15: return 40;
                case 16: return 50;
                default:
                    throw new NotImplementedException(string.Format("The anchor diameter {0} is unknown!", Value));
            }
        }
    }
}
