/*
 * Builds a terrain from a 16 by 16 image whose left half is opaque, on a 100-unit quad, and probes
 * it with physics rays. The checks are that solid texels carry a World collider, that the edge
 * between the halves forms a wall, and that a circular brush removes terrain. Only the patch
 * meshes the brush reaches may be replaced. The constructor creates the folder and resets the
 * host, and Dispose resets it and deletes the folder.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class TerrainTests : IDisposable
    {
        readonly string m_Folder;

        public TerrainTests()
        {
            m_Folder = Path.Combine(Path.GetTempPath(), "terraintest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Folder);
            EngineHost.Reset(m_Folder);
        }

        public void Dispose()
        {
            EngineHost.Reset(m_Folder);
            Directory.Delete(m_Folder, true);
        }

        // A 16x16 image, solid where x < 8, on a quad scaled to 100 units: texel (ix, iy) sits at ix*6.25-50, iy*6.25-50.
        static ImageTerrainController MakeTerrain()
        {
            Texture2D image = new Texture2D(16, 16);
            for (int x = 0; x < 16; x++)
                for (int y = 0; y < 16; y++)
                    image.SetPixel(x, y, new Color(1f, 1f, 1f, x < 8 ? 1f : 0f));
            GameObject quad = new GameObject("ImageTerrainQuad");
            quad.transform.localScale = new Vector3(100f, 100f, 1f);
            ImageTerrainController controller = quad.AddComponent<ImageTerrainController>();
            controller.m_ReferenceImageSinglePlayer = image;
            controller.m_ReferenceImageMultiplayer = image;
            controller.m_PatchResolution = 4;
            // One frame lets the controller build its terrain and patch meshes.
            EngineHost.Frame();
            return controller;
        }

        static Vector3 Texel(int ix, int iy)
        {
            // 100 units over 16 texels is 6.25 per texel; for example, column 2 maps to -37.5.
            return new Vector3(ix * 6.25f - 50f, iy * 6.25f - 50f, 0f);
        }

        static bool CameraRay(Vector3 at, out RaycastHit hit)
        {
            // Starts 10 units in front of the quad and looks along +z, hitting only the World
            // layer.
            return Physics.Raycast(at + Vector3.back * 10f, Vector3.forward, out hit, 100f, 1 << LayerMask.NameToLayer("World"));
        }

        [Fact]
        public void TerrainIsSolidWhereTheImageIsAndABrushCarvesIt()
        {
            ImageTerrain terrain = MakeTerrain().GetTerrain();
            RaycastHit hit;

            Assert.True(CameraRay(Texel(2, 2), out hit));
            Assert.True(terrain.IsLocationInTerrain(hit.point));
            Assert.False(CameraRay(Texel(12, 5), out hit));
            // The wall between the last solid column (7) and the first clear one (8) stops a sideways ray.
            Assert.True(Physics.Raycast(Texel(12, 5), Vector3.left, out hit, 100f));
            // The wall lies halfway between column 7 at -6.25 and column 8 at 0, at -3.125.
            Assert.Equal(Texel(7, 5).x + 3.125f, hit.point.x, 3);

            CameraRay(Texel(0, 0), out hit);
            // The meshes are captured before carving: the patch at texel (0,0) is near the brush,
            // while the patch at (5,13) is far from it.
            Mesh carvedBefore = hit.collider.GetComponent<MeshFilter>().sharedMesh;
            CameraRay(Texel(5, 13), out hit);
            MeshFilter untouched = hit.collider.GetComponent<MeshFilter>();
            Mesh untouchedBefore = untouched.sharedMesh;

            // 3 texels across; the linear falloff leaves under 0.5 within 1.5 texels of the centre.
            terrain.ApplyCircularBrush(Texel(2, 2), 18.75f, -1f);
            EngineHost.Frame();

            Assert.False(CameraRay(Texel(2, 2), out hit));
            // Texel (3,1) lies √2, about 1.41 texels, from the centre, inside the 1.5 that is
            // cleared.
            Assert.False(CameraRay(Texel(3, 1), out hit));
            Assert.False(terrain.IsLocationInTerrain(Texel(2, 2)));
            // Texel (0,0) lies about 2.83 texels away and stays solid, yet its patch is given a
            // new mesh.
            Assert.True(CameraRay(Texel(0, 0), out hit));
            Assert.NotSame(carvedBefore, hit.collider.GetComponent<MeshFilter>().sharedMesh);
            Assert.Same(untouchedBefore, untouched.sharedMesh);
        }
    }
}
