using System.IO;
using UnityEngine;
using Xunit;

public class RuleTests
{
	[Fact]
	public void Favorites_are_stored_on_the_device_and_read_back_offline()
	{
		using (App app = new App())
		{
			app.Do("wait", "tap Caută", "type sarmale", "wait", "tap Sarmale in foi de varza", "wait", "tap addToFavoriteTexture", "wait");
			Assert.Equal(new[] { "Sarmale in foi de varza" }, app.Favorites());

			app.Launch(offline: true);
			app.Do("wait", "tap Rețetele tale favorite", "wait");
			Assert.Equal("OfflineScene", Application.loadedLevelName);
			Assert.True(app.Shows("Sarmale in foi de varza"));
		}
	}
}
