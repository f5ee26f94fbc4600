/*
 * Tests encode five integers into a stud reference with SystemReference and decode it back with
 * the decoder, checking values, validity and refusal.
 */
using System;
using RalroTia;
using Xunit;

namespace RalroTia.Tests
{
    public class SystemReferenceTests
    {
        [Fact]
        public void ReferenceOfAStudRailDecodesToItsValues()
        {
            string reference = SystemReference.GetSystemReference(12, 8, 200, 100, 150).Reference;

            // The decoded fields must equal the inputs in order.
            Assert.Equal("SF-MHF-82U2-PDUP", reference);
            var decoded = new RalroTiaDecrypt(reference);
            Assert.True(decoded.CodeOK);
            Assert.Equal(new[] { 12, 8, 200, 100, 150 }, new[] { decoded.dSF, decoded.ntSF, decoded.hSF, decoded.s0SF, decoded.s1SF });
        }

        [Fact]
        public void AlteredCheckCharacterFailsTheRoundTrip()
        {
            // This string differs from the valid reference in one character, and the decoder must
            // report it as invalid.
            Assert.False(new RalroTiaDecrypt("SF-MHF-82V2-PDUP").CodeOK);
        }

        [Fact]
        public void StudDiameterOutsideTheTableIsRefused()
        {
            // Changing only the first argument from 12 to 11 makes the encoder throw.
            Assert.Throws<NotImplementedException>(() => SystemReference.GetSystemReference(11, 8, 200, 100, 150));
        }
    }
}
