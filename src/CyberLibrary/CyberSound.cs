/*
 * Loads each sound file fully into memory and numbers it by its place in the list. Play uses that
 * number. Dispose frees every sound and empties the list, so numbering starts again at 0.
 */
using System.Collections.Generic;
using System.IO;
using System.Media;
using System.Windows.Forms;

namespace CyberLibrary
{
	public class CyberSound
	{
		private List<SoundPlayer> sounds=new List<SoundPlayer>();
		public CyberSound(Form form) {}
		// Returns the sound's number for Play.
		public int LoadSound(string path)
		{
			SoundPlayer player=new SoundPlayer(new MemoryStream(File.ReadAllBytes(path)));
			player.Load();
			sounds.Add(player);
			return sounds.Count-1;
		}
		public void Play(int number,bool loop)
		{
			if(loop) sounds[number].PlayLooping();
			else     sounds[number].Play();
		}
		public void Dispose()
		{
			foreach(SoundPlayer player in sounds) player.Dispose();
			sounds.Clear();
		}
	}
}
