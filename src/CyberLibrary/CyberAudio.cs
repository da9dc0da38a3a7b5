using System;
using System.Windows.Forms;
using Microsoft.DirectX.AudioVideoPlayback;

namespace CyberLibrary
{
	public class CyberAudio
	{
		private Audio music=null;
		public CyberAudio(Form form) {}
		// Stops the music that plays and starts the file, over again at its end when loop is set.
		public void LoadPlayAudio(string path,bool loop)
		{
			Dispose();
			music=new Audio(path);
			if(loop) music.Ending+=new EventHandler(OnEnding);
			music.Play();
		}
		private void OnEnding(object sender,EventArgs e)
		{
			music.Stop();
			music.Play();
		}
		public void Dispose()
		{
			if(music!=null) { music.Stop(); music.Dispose(); }
			music=null;
		}
	}
}
