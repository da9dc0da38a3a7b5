// Stand-in for Managed DirectX's AudioVideoPlayback: opens the music file but plays nothing, as there is no sound
// device here; so it never reaches its end either.
using System;
using System.IO;

namespace Microsoft.DirectX.AudioVideoPlayback
{
	public class Audio : IDisposable
	{
#pragma warning disable 67
		public event EventHandler Ending;
#pragma warning restore 67
		public Audio(string fileName) { new FileStream(fileName,FileMode.Open,FileAccess.Read).Dispose(); }
		public void Play() {}
		public void Stop() {}
		public void Dispose() {}
	}
}
