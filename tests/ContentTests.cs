using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Bleed_II;
using Xunit;

namespace Tests
{
    /// <summary> The strings file and the sound banks, read through the game's own engines. </summary>
    [Collection("Game")]
    public class ContentTests
    {
        private readonly GameFixture game;
        public ContentTests(GameFixture game) { this.game = game; }

        /// <summary> The game's source folder, found above the test's output folder. </summary>
        private static string sourceFolder
        {
            get
            {
                DirectoryInfo folder = new DirectoryInfo(System.AppContext.BaseDirectory);
                while (!File.Exists(Path.Combine(folder.FullName, "src", "Game.csproj")))
                    folder = folder.Parent;
                return Path.Combine(folder.FullName, "src");
            }
        }

        [Fact]
        public void Strings_EveryKeyTheCodeAsksForHasAValue()
        {
            var keys = Directory.GetFiles(sourceFolder, "*.cs", SearchOption.AllDirectories)
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), "GetString\\(\"([A-Za-z0-9_]+)\"\\)").Select(m => m.Groups[1].Value))
                .Distinct().ToList();
            Assert.True(keys.Count > 600);
            foreach (string key in keys)
                Assert.DoesNotContain("KEY: ", MIRIZOResource.GetString(key));
        }

        [Fact]
        public void Audio_EveryCueOfTheBankPlays_AndAVolumeChangeIsApplied()
        {
            game.Settle();
            string cueList = Path.Combine(sourceFolder, "Content/Audio/Generator/cues.txt");
            foreach (string line in File.ReadAllLines(cueList))
            {
                if (line.Length == 0 || line.StartsWith("[") || line.StartsWith("#")) continue;
                MIRIZOAudioEngine.PlaySoundWithoutEffects(line);
            }
            MIRIZOAudioEngine.PlayMusic("bgm_menu");
            MIRIZOSaveGameEngine.CurrentData.MusicVolume = 3;
            MIRIZOAudioEngine.Alert_VolumeChanged();
            // A cue, category or variable missing from the banks throws here or in the engine's update.
            game.Frames(5);
        }
    }
}
