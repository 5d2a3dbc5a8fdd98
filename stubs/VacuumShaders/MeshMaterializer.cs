// Stand-in for the Mesh Materializer: nothing is baked from textures, displacement or occlusion;
// MMGenerator.MaterializeMesh returns a copy of the renderer's mesh with every vertex coloured with
// the surface colour.
using UnityEngine;

namespace VacuumShaders.MeshMaterializer {
	public enum MM_SURFACE_TYPE { Albedo }
	public enum MM_TEXTURE_SAMPLING_TYPE { BilinearMip }
	public enum MM_COLOR_SAMPLING_TYPE { BilinearMip }
	public enum MM_TEXTURE_ALPHA { MultipliedOverDiffuseA }
	public enum MM_DISPLACE_READ_CHANNEL { Average }
	public enum MM_DISPLACE_SAVE_TYPE { Normal }
	public enum MM_SAVE_CHANNEL { R }

	public class MM_INFO {
	}

	public class MMData_SurfaceInfo {
		public Color color;

		public MMData_SurfaceInfo(MM_SURFACE_TYPE type, bool option1, bool option2, Color color) {
			this.color = color;
		}
	}

	// The settings below only matter for baking, which is not done here, so they are not kept.
	public class MMData_MeshMainTexture {
		public MMData_MeshMainTexture(bool enabled, string propertyName, MM_TEXTURE_SAMPLING_TYPE sampling, MM_TEXTURE_ALPHA alpha) {
		}
	}

	public class MMData_MeshDisplace {
		public MMData_MeshDisplace(bool enabled, string propertyName, MM_DISPLACE_READ_CHANNEL readChannel, float value1, float value2, MM_DISPLACE_SAVE_TYPE saveType, MM_SAVE_CHANNEL saveChannel) {
		}
	}

	public class MMData_AmbientOcclusion {
		public MMData_AmbientOcclusion(bool enabled, MM_COLOR_SAMPLING_TYPE sampling, MM_SAVE_CHANNEL saveChannel, Color color, int samples, float value1, float value2, float value3) {
		}
	}

	public static class MMGenerator {
		public static Mesh MaterializeMesh(Renderer renderer, ref MM_INFO[] infos, ref string[] errors, MMData_SurfaceInfo surface, MMData_MeshMainTexture mainTexture, MMData_MeshDisplace displace, MMData_AmbientOcclusion ambientOcclusion) {
			MeshFilter filter = renderer != null ? renderer.GetComponent<MeshFilter>() : null;
			Mesh source = filter != null ? filter.sharedMesh : null;
			if(source == null) {
				errors = new string[] { "MaterializeMesh: the renderer has no mesh" };
				return null;
			}
			Mesh mesh = new Mesh();
			mesh.name = source.name;
			Vector3[] vertices = source.vertices;
			mesh.vertices = vertices;
			mesh.triangles = source.triangles;
			Color[] colors = new Color[vertices.Length];
			for(int i = 0; i < colors.Length; i++)
				colors[i] = surface != null ? surface.color : Color.white;
			mesh.colors = colors;
			errors = new string[0];
			return mesh;
		}
	}
}
