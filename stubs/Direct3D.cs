// Stand-in for Managed DirectX's Direct3D: a device that keeps a back buffer and shows it on the form. Sprites and text
// are drawn into it with System.Drawing; meshes are loaded and hit by rays, but never drawn, as no 3D renderer is
// rebuilt here.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Microsoft.DirectX.Direct3D
{
	public enum DeviceType { Hardware }
	public enum CreateFlags { SoftwareVertexProcessing }
	[Flags] public enum ClearFlags { Target=1, ZBuffer=2 }
	public enum Format { A1R5G5B5 }
	public enum Pool { Managed }
	public enum Filter { None }
	public enum Usage {}
	public enum SpriteFlags { None }
	public enum DrawTextFormat { Left }
	public enum MeshFlags { Managed }
	public class PresentParameters
	{
		public bool Windowed,EnableAutoDepthStencil;
	}
	public struct Viewport
	{
		public int Width,Height;
	}
	public class Transforms
	{
		public Matrix World=Matrix.Identity,View=Matrix.Identity,Projection=Matrix.Identity;
	}
	public static class Geometry
	{
		public static float DegreeToRadian(float degree) { return degree*(float)Math.PI/180; }
	}
	public class Device : IDisposable
	{
		public Viewport Viewport;
		public Transforms Transform=new Transforms();
		internal Bitmap backBuffer;
		private Control control;
		private Stopwatch clock=Stopwatch.StartNew();
		private long presented=0;
		/// <summary>
		/// Unlike Direct3D, this stub ignores the adapter, the flags and the presentation
		/// parameters. Full screen or not, the back buffer takes the form's client size at
		/// creation, and no depth buffer exists.
		/// </summary>
		public Device(int adapter,DeviceType deviceType,Control renderWindow,CreateFlags behaviorFlags,params PresentParameters[] presentationParameters)
		{
			control=renderWindow;
			Viewport.Width=control.ClientSize.Width;
			Viewport.Height=control.ClientSize.Height;
			backBuffer=new Bitmap(Viewport.Width,Viewport.Height);
		}
		public void Clear(ClearFlags flags,Color color,float zdepth,int stencil)
		{
			// Only the colour is cleared, whatever the flags say. Direct3D would also clear a
			// depth buffer for ZBuffer.
			using(Graphics g=Graphics.FromImage(backBuffer)) g.Clear(color);
		}
		public void BeginScene() {}
		public void EndScene() {}
		// Shows the back buffer, then waits for the next 60th of a second, as presenting once a vertical blank does.
		public void Present()
		{
			using(Graphics g=control.CreateGraphics()) g.DrawImageUnscaled(backBuffer,0,0);
			long wait=presented+Stopwatch.Frequency/60-clock.ElapsedTicks;
			if(wait>0) Thread.Sleep((int)(wait*1000/Stopwatch.Frequency));
			presented=clock.ElapsedTicks;
		}
		public void Dispose() { backBuffer.Dispose(); }
	}
	public class Texture : IDisposable
	{
		internal Bitmap bitmap;
		internal Texture(Bitmap bitmap) { this.bitmap=bitmap; }
		public void Dispose() { bitmap.Dispose(); }
	}
	public static class TextureLoader
	{
		// Loads the image at the given size; pixels of the colour key become transparent.
		public static Texture FromFile(Device device,string srcFile,int width,int height,int mipLevels,Usage usage,Format format,Pool pool,Filter filter,Filter mipFilter,int colorKey)
		{
			// Unlike Direct3D, this stub ignores mip levels, usage, format, pool and filters; the
			// image is only scaled to width by height.
			using(Stream stream=new FileStream(srcFile,FileMode.Open,FileAccess.Read))
			using(Bitmap image=new Bitmap(stream))
			{
				Bitmap bitmap=new Bitmap(image,width,height);
				bitmap.MakeTransparent(Color.FromArgb(colorKey));
				return new Texture(bitmap);
			}
		}
	}
	public class Sprite : IDisposable
	{
		private Device device;
		private Graphics graphics;
		public Sprite(Device device) { this.device=device; }
		public void Begin(SpriteFlags flags) { graphics=Graphics.FromImage(device.backBuffer); }
		// A source rectangle larger than the texture repeats it.
		public void Draw(Texture srcTexture,Rectangle srcRectangle,Vector3 center,Vector3 position,Color color)
		{
			if(srcRectangle.Width<=0||srcRectangle.Height<=0) return;
			float x=position.X-center.X,y=position.Y-center.Y;
			using(TextureBrush brush=new TextureBrush(srcTexture.bitmap,WrapMode.Tile))
			{
				brush.TranslateTransform(x-srcRectangle.X,y-srcRectangle.Y);
				graphics.FillRectangle(brush,x,y,srcRectangle.Width,srcRectangle.Height);
			}
		}
		/// <summary>
		/// The colour argument is ignored in this stub's Draw and Draw2D, whereas Direct3D's sprite
		/// tints the texture by it.
		/// </summary>
		public void Draw2D(Texture srcTexture,Point rotationCenter,float rotationAngle,Point position,Color color)
		{
			graphics.TranslateTransform(position.X+rotationCenter.X,position.Y+rotationCenter.Y);
			graphics.RotateTransform(rotationAngle*180/(float)Math.PI);
			graphics.DrawImage(srcTexture.bitmap,-rotationCenter.X,-rotationCenter.Y,srcTexture.bitmap.Width,srcTexture.bitmap.Height);
			graphics.ResetTransform();
		}
		public void End() { graphics.Dispose(); }
		public void Dispose() {}
	}
	public class Font : IDisposable
	{
		private Device device;
		private System.Drawing.Font font;
		public Font(Device device,System.Drawing.Font font) { this.device=device; this.font=font; }
		/// <summary>
		/// This stub ignores the format and the sprite and always returns the font's line height,
		/// while Direct3D returns the height of the text it drew.
		/// </summary>
		public int DrawText(Sprite sprite,string text,Rectangle rect,DrawTextFormat format,Color color)
		{
			using(Graphics g=Graphics.FromImage(device.backBuffer))
			using(SolidBrush brush=new SolidBrush(color))
				g.DrawString(text,font,brush,rect);
			return font.Height;
		}
		public void Dispose() {}
	}
	public struct IntersectInformation
	{
		public float Dist;
	}
	public class Mesh : IDisposable
	{
		private Vector3[] vertices;
		private int[] triangles;
		// Reads the first Mesh block of a text .x file: the vertex count and vertices, then the face count and faces,
		// each a corner count and corners.
		public static Mesh FromFile(string filename,MeshFlags options,Device device)
		{
			string text;
			using(StreamReader reader=new StreamReader(filename)) text=reader.ReadToEnd();
			string[] t=text.Substring(text.IndexOf('{',text.IndexOf("Mesh"))+1).Split(new char[]{';',',',' ','\t','\r','\n'},StringSplitOptions.RemoveEmptyEntries);
			Mesh mesh=new Mesh();
			int p=0;
			mesh.vertices=new Vector3[int.Parse(t[p++])];
			for(int i=0;i<mesh.vertices.Length;i++,p+=3)
				mesh.vertices[i]=new Vector3(float.Parse(t[p],CultureInfo.InvariantCulture),float.Parse(t[p+1],CultureInfo.InvariantCulture),float.Parse(t[p+2],CultureInfo.InvariantCulture));
			List<int> triangles=new List<int>();
			for(int n=int.Parse(t[p++]);n>0;n--,p+=int.Parse(t[p])+1)
				for(int i=2;i<int.Parse(t[p]);i++)
					triangles.AddRange(new int[]{int.Parse(t[p+1]),int.Parse(t[p+i]),int.Parse(t[p+i+1])});
			mesh.triangles=triangles.ToArray();
			return mesh;
		}
		public void DrawSubset(int attributeID) {}
		// The nearest triangle that the ray hits, with its distance along the ray.
		public bool Intersect(Vector3 rayPos,Vector3 rayDir,out IntersectInformation closestHit)
		{
			closestHit=new IntersectInformation();
			bool hit=false;
			for(int i=0;i<triangles.Length;i+=3)
			{
				Vector3 v0=vertices[triangles[i]];
				Vector3 e1=Vector3.Subtract(vertices[triangles[i+1]],v0),e2=Vector3.Subtract(vertices[triangles[i+2]],v0);
				Vector3 p=Vector3.Cross(rayDir,e2),s=Vector3.Subtract(rayPos,v0),q=Vector3.Cross(s,e1);
				float det=Vector3.Dot(e1,p);
				if(det==0) continue;
				float u=Vector3.Dot(s,p)/det,v=Vector3.Dot(rayDir,q)/det,dist=Vector3.Dot(e2,q)/det;
				if(u<0||v<0||u+v>1||dist<0||(hit&&dist>=closestHit.Dist)) continue;
				closestHit.Dist=dist;
				hit=true;
			}
			return hit;
		}
		public void Dispose() {}
	}
}
