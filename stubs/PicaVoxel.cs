// Stand-in for the PicaVoxel voxel renderer: a Volume keeps its material; there is no mesh to
// rebuild.
using UnityEngine;

namespace PicaVoxel
{
	public class Volume : MonoBehaviour
	{
		public Material Material;

		public void UpdateAllChunks()
		{
		}
	}
}
