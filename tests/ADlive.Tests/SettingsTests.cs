/*
 * Round-trips a settings object through SerializeObject and DeserializeObject.
 */
using ADlive;
using Xunit;

namespace ADlive.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsSurviveSerialisation()
        {
            // Every value differs from its default, so a property lost on the way would come back
            // as the default and fail its assert. The value 18.5 checks that the fraction
            // survives.
            ADliveSettings s = new ADliveSettings
            {
                darkMode = true,
                FontSize = 18.5,
                audioDevice = "Speakers (USB)",
                Volume = 42,
                indicatorAD = "[AD]",
                indicatorCC = "[CC]"
            };

            ADliveSettings back = new ADliveSettings().DeserializeObject(s.SerializeObject());

            Assert.True(back.darkMode);
            Assert.Equal(18.5, back.FontSize);
            Assert.Equal("Speakers (USB)", back.audioDevice);
            Assert.Equal(42, back.Volume);
            Assert.Equal("[AD]", back.indicatorAD);
            Assert.Equal("[CC]", back.indicatorCC);
        }
    }
}
