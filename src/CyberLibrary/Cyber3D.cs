/*
 * Wraps a Direct3D device for one form. Create makes the device and sets a perspective projection:
 * 45 degrees high, the viewport's aspect ratio, near plane 1 and far plane 20000. Each frame then
 * runs BeginScene, the drawing, and EndScene, which presents the frame. SetCamera sets the view
 * with +Y as up. Dispose may be called more than once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace CyberLibrary
{
	public class Cyber3D
	{
		public Device device=null;
		//デバイス作成======================================================
		public bool Create(Form form,bool fullScreen,bool depthBuffer)
		{
			PresentParameters pp=new PresentParameters();
			pp.Windowed=!fullScreen;
			pp.EnableAutoDepthStencil=depthBuffer;
			// Any exception during creation becomes a false return, and Projection is never set,
			// so the caller must stop rather than draw.
			try { device=new Device(0,DeviceType.Hardware,form,CreateFlags.SoftwareVertexProcessing,pp); }
			catch(Exception) { return false; }
			device.Transform.Projection=Matrix.PerspectiveFovLH((float)Math.PI/4,(float)device.Viewport.Width/device.Viewport.Height,1.0f,20000.0f);
			return true;
		}
		//描画開始==========================================================
		public void BeginScene() { BeginScene(Color.Black); }
		public void BeginScene(Color color)
		{
			// The z buffer is cleared along with the colour so that depth left from the last frame
			// cannot hide this frame's drawing.
			device.Clear(ClearFlags.Target|ClearFlags.ZBuffer,color,1.0f,0);
			device.BeginScene();
		}
		//描画終了==========================================================
		public void EndScene()
		{
			device.EndScene();
			device.Present();
		}
		//カメラ設定========================================================
		public void SetCamera(Vector3 eye,Vector3 target)
		{
			device.Transform.View=Matrix.LookAtLH(eye,target,new Vector3(0,1,0));
		}
		// The form may dispose more than once, so the device is released only the first time.
		public void Dispose()
		{
			if(device!=null) device.Dispose();
			device=null;
		}
	}
}
