/*
 * Checks JalvirixDali's static address and group helpers on scanned lists that have only their
 * short addresses set, with -1 standing for a unit that has none.
 */
using System.Collections.Generic;
using QuameTix.Protocols.DALI;
using Xunit;

namespace QuameTix.Tests.Dali
{
    // Short addresses (0 to 63, each once on a line) and groups (0 to 15).
    public class DaliRulesTests
    {
        private static List<DaliScannedEcg> Scanned(params int[] shortAddresses)
        {
            List<DaliScannedEcg> list = new List<DaliScannedEcg>();
            foreach (int sa in shortAddresses)
            {
                list.Add(new DaliScannedEcg { shortAddr = sa });
            }
            return list;
        }

        [Fact]
        public void ShortAddressMustBeFreeAndWithinTheLine()
        {
            List<DaliScannedEcg> scanned = Scanned(0, 2, -1);

            // The last argument is the list position of the unit being changed: with 2, the unit
            // at -1 may not take address 2, which is already held at position 1.
            Assert.True(JalvirixDali.CheckIfValidAddress(scanned, 63, 2));
            Assert.False(JalvirixDali.CheckIfValidAddress(scanned, 64, 2));
            Assert.False(JalvirixDali.CheckIfValidAddress(scanned, -1, 2));
            Assert.False(JalvirixDali.CheckIfValidAddress(scanned, 2, 2));
            // A unit may keep its own address.
            Assert.True(JalvirixDali.CheckIfValidAddress(scanned, 2, 1));

            // GetMinAddress returns the lowest free address from the start value: with 0 and 2
            // taken, starting at 0 gives 1 and starting at 2 gives 3.
            Assert.Equal(1, JalvirixDali.GetMinAddress(scanned, 0));
            Assert.Equal(3, JalvirixDali.GetMinAddress(scanned, 2));
        }

        [Fact]
        public void FullLineLeavesNoAddress()
        {
            List<DaliScannedEcg> scanned = new List<DaliScannedEcg>();
            for (int sa = 0; sa < 64; sa++)
            {
                scanned.Add(new DaliScannedEcg { shortAddr = sa });
            }
            // With all 64 addresses taken, the result is 64, one past the range.
            Assert.Equal(64, JalvirixDali.GetMinAddress(scanned, 0));
            Assert.Equal("na", JalvirixDali.GetStringFromShortAddress(-1));
            Assert.Equal(-1, JalvirixDali.GetShortAddressFromString("64"));
        }

        [Fact]
        public void GroupsOutsideTheLineAreDropped()
        {
            // Groups are read as hex after the G: prefix, so 00 and 0F give 0 and 15, while 10 and
            // 1A give 16 and 26 and are left out.
            DaliEcg ecg = JalvirixDali.UpdateECGConfigWithGroup(new DaliEcg(), "G:00,0F,10,1A");

            Assert.Equal(new[] { 0, 15 }, ecg.groups);
        }
    }
}
