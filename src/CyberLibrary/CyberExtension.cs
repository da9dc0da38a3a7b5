using System;
using Microsoft.DirectX;

namespace CyberLibrary
{
	public static class CyberExtension
	{
		// The heading in degrees, 0 to 360, that makes a character at from face to. Forward is -(sin, cos) of the
		// heading, so it is the direction from to towards from.
		public static float GetDirDegree(Vector3 from,Vector3 to)
		{
			float degree=(float)(Math.Atan2(from.X-to.X,from.Z-to.Z)*180.0/Math.PI);
			return degree<0?degree+360:degree;
		}
	}
}
