using System.Linq;
using Xunit;

public class DebugTests
{
	[Fact]
	public void SoundTestKeysPlayShotNetAndBound()
	{
		using var game = new Game("SoundTest");
		foreach (var (key, clip) in new[] { ("Z", "SE.SHOT"), ("X", "SE.NET"), ("C", "SE.BOUND") })
		{
			// The wait before each key lets the previous clip finish, so that each key has its own
			// audio line to check.
			string shown = game.Do("wait 0.6", "key " + key, "show");
			// Exactly one audio line is allowed per key, so a key that played two clips, or a clip
			// left over from the key before, fails here.
			Assert.Equal(new[] { "audio: " + clip }, shown.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("audio:")));
		}
	}
}
