// Stand-in for the CaptureAndSave plug-in: there is no renderer here, so it writes a blank PNG of
// the asked size at the path, with StbImageWriteSharp.
using System.IO;
using StbImageWriteSharp;
using UnityEngine;

public class CaptureAndSave : MonoBehaviour
{
	public void CaptureAndSaveAtPath(int x, int y, int width, int height, string path)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		using (Stream stream = File.Create(path))
		{
			new ImageWriter().WritePng(new byte[width * height * 4], width, height, ColorComponents.RedGreenBlueAlpha, stream);
		}
		Debug.Log("[CaptureAndSave] " + width + "x" + height + " saved at " + path);
	}
}
