/*
 * Feeds gateway reply strings to the DaliComm parsers and checks the values they give. Each
 * DaliComm is built with null and port A, and only its parse methods are called. The configuration
 * test builds the reply from the very fields JalvirixDali writes for a unit, so it covers the
 * write and the read of a unit's settings together.
 */
using QuameTix.Protocols.DALI;
using QuameTix.Protocols.DALI.External;
using Xunit;

namespace QuameTix.Tests.Dali
{
    // Discovery: the bus replies the gateway sends to the scan, type and status commands.
    public class DaliDiscoveryTests
    {
        [Fact]
        public void ScanReplyGivesTheUnitFound()
        {
            DaliComm comm = new DaliComm(null, DaliPortType.A);

            // Fields are hex in brackets: SA[03] gives short address 3, T[06] gives LED and
            // RA[00EA47] gives 0xEA47.
            Assert.True(comm.ParseScannedUnit("1DL:CMD:A:BUSSCAN:SA[03];T[06];RA[00EA47]", out DaliScannedEcg unit));
            Assert.Equal(3, unit.shortAddr);
            Assert.Equal(DaliTypeEcg.LED, unit.type);
            Assert.Equal(0xEA47, unit.randomAddr);

            // A unit without short address answers FF.
            Assert.True(comm.ParseScannedUnit("1DL:CMD:A:BUSSCAN:SA[FF];T[00];RA[3C1200]", out unit));
            // FF in SA is read as -1.
            Assert.Equal(-1, unit.shortAddr);
            Assert.Equal(DaliTypeEcg.FLUORESCENT, unit.type);

            // A reply without the type and random-address fields is refused.
            Assert.False(comm.ParseScannedUnit("1DL:CMD:A:BUSSCAN:SA[03]", out unit));
        }

        [Fact]
        public void StatusAndTypeRepliesOfAUnit()
        {
            DaliComm comm = new DaliComm(null, DaliPortType.A);
            DaliStatusCode status = DaliStatusCode.NOT_AVAILABLE;

            // Status starts as NOT_AVAILABLE and is set by reference; the short address comes back
            // separately, here 1 from SA[01].
            Assert.True(comm.ParseECGStatus("1DL:CMD:A:GETCFG:SA[01];LB[FF],LS![FE]", ref status, out int sa));
            Assert.Equal(1, sa);
            Assert.Equal(DaliStatusCode.LAMP_FAIL, status);

            // With both LB and LS marked by "!", the status is ALL_FAIL, while only LS marked gave
            // LAMP_FAIL.
            Assert.True(comm.ParseECGStatus("1DL:CMD:A:GETCFG:SA[02];LB![FE],LS![FE]", ref status, out sa));
            Assert.Equal(DaliStatusCode.ALL_FAIL, status);

            DaliTypeEcg type = DaliTypeEcg.UNKNOWN;
            // SA[0C] is hex, so the short address is 12.
            Assert.True(comm.ParseECGType("1DL:CMD:A:GETCFG:SA[0C];T[01]", ref type, out sa));
            Assert.Equal(12, sa);
            Assert.Equal(DaliTypeEcg.EMERGENCY, type);
        }

        [Fact]
        public void ConfigurationSentIsReadBack()
        {
            // A default unit at address 5 named Hall, then given non-default settings.
            DaliEcg sent = JalvirixDali.CreateDefaultECG(new System.Collections.Generic.List<DaliEcg>(), 5, "Hall");
            sent.minLevel = 12.5;
            sent.failDisabled = true;
            sent.fadeTime = DaliEcgFadeTime.TIME_4;
            sent.groups.AddRange(new[] { 0, 15 });
            sent.scenes.Add(new DaliScene { sceneIndex = 2, percent = 40 });

            // The gateway answers GETCFG with the fields SETCFG carried.
            string reply = "1DL:CMD:A:GETCFG:" + JalvirixDali.GetAllParamsString(sent);
            DaliComm comm = new DaliComm(null, DaliPortType.A);
            // The unit passed in has address -1 and no name, so the address 5 checked below must
            // come from the reply.
            Assert.True(comm.ParseECGConfig(JalvirixDali.CreateDefaultECG(new System.Collections.Generic.List<DaliEcg>(), -1, ""), reply, out DaliEcg read));

            Assert.Equal(5, read.addr);
            Assert.Equal(12.5, read.minLevel);
            Assert.True(read.failDisabled);
            Assert.Equal(DaliEcgFadeTime.TIME_4, read.fadeTime);
            // Both group numbers come back in the order they were added.
            Assert.Equal(new[] { 0, 15 }, read.groups);
            DaliScene scene = Assert.Single(read.scenes);
            Assert.Equal(2, scene.sceneIndex);
            Assert.Equal(40, scene.percent);
        }
    }
}
