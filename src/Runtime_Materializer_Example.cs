/*
 * On start, builds baking settings for surface, main texture, displacement and ambient occlusion,
 * and passes them with this object's renderer to MMGenerator to get a materialized mesh. It then
 * logs the error strings, swaps the mesh into the MeshFilter and disables a material keyword.
 */
using UnityEngine;
using UnityEngine.Rendering;

using VacuumShaders.MeshMaterializer;

public class Runtime_Materializer_Example : MonoBehaviour
{
    void Start()
    {
        // Single-slot arrays passed by ref, so the generator may fill or replace them.
        MM_INFO[] infos = { new MM_INFO()};
        string[] errors = {""};

        MMData_SurfaceInfo surfaceData = new MMData_SurfaceInfo(MM_SURFACE_TYPE.Albedo, true, true, Color.green);

        MMData_MeshMainTexture meshMainTexData = new MMData_MeshMainTexture(true, "_MainTex", MM_TEXTURE_SAMPLING_TYPE.BilinearMip, MM_TEXTURE_ALPHA.MultipliedOverDiffuseA);

        MMData_MeshDisplace meshDisplaceData = new MMData_MeshDisplace(true, "_MainTex", MM_DISPLACE_READ_CHANNEL.Average, 1, 2, MM_DISPLACE_SAVE_TYPE.Normal,  MM_SAVE_CHANNEL.R);

        MMData_AmbientOcclusion aoData = new MMData_AmbientOcclusion(true, MM_COLOR_SAMPLING_TYPE.BilinearMip, MM_SAVE_CHANNEL.R, Color.black, 64, 1f, 1f, 1f);


        // Get Mesh that contains mesh materialized color in it, ready to be used 
        Mesh mesh = MMGenerator.MaterializeMesh(GetComponent<Renderer>(), ref infos, ref errors,surfaceData,  meshMainTexData, meshDisplaceData, aoData);

        // Display errors
        foreach (string err in errors) {
            // An entry still holding the initial empty string is logged as a blank line.
            Debug.Log(err);
        }

        // A null result keeps the MeshFilter's current mesh.
        if (mesh != null) {
            GetComponent<MeshFilter>().mesh = mesh;
        }

        // Changing material from baking into not baking
        GetComponent<Renderer>().material.DisableKeyword("V_MM_TEXTURE_AND_COLOR_ON");
    }

    /// <summary>
    /// Empty; all work runs once in Start.
    /// </summary>
    void Update()
    {
    }
}
