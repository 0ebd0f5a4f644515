/*
 * Builds the terrain at Start from the alpha channel of one of two textures, chosen by whether
 * multiplayer is enabled. Each frame, while the right mouse button is held and the option allows
 * it, it casts a ray from the main camera and carves a circular dent where the ray hits. It then
 * updates the terrain.
 */
using UnityEngine;

public class ImageTerrainController : MonoBehaviour {

	public Texture2D m_ReferenceImageSinglePlayer;
	public Texture2D m_ReferenceImageMultiplayer;
	public int m_PatchResolution;
	public Material m_TerrainFaceMaterial;
	public Material m_TerrainEdgeMaterial;
	public PhysicMaterial m_PhysicMaterial;

	protected Color[] texData;
	protected int texData_width;
	protected int texData_height;
	protected ImageTerrainData m_TerrainData;
	protected ImageTerrain m_Terrain;

	protected Texture2D m_ReferenceImage;

	protected float hardcoded_quad_scale = 100.0f;

	// Use this for initialization
	void Start () {
		if (Tools.IsMultiplayerEnabled())
        {
            m_ReferenceImage = m_ReferenceImageMultiplayer;
        }
        else
        {
            m_ReferenceImage = m_ReferenceImageSinglePlayer;
        }

		texData = m_ReferenceImage.GetPixels(0);
		texData_width = m_ReferenceImage.width ;
		texData_height = m_ReferenceImage.height;

		m_TerrainData = new ImageTerrainData();
		m_TerrainData.InitFromPixels(texData_width, texData_height, texData);

		m_Terrain = new ImageTerrain();
		// Gives (-50, -50), which is half the quad scale in each direction.
		Vector2 offset = new Vector2(hardcoded_quad_scale*-0.5f,hardcoded_quad_scale*-1* 0.5f);
		// The threshold of 0.5 is where a texel counts as solid for IsLocationInTerrain.
		m_Terrain.Initialize(this.gameObject,m_PatchResolution,m_TerrainData,0.5f, offset,
			m_TerrainEdgeMaterial, m_TerrainFaceMaterial, m_PhysicMaterial);
	}
	
	// Update is called once per frame
	void Update () {

		bool rightClickTerrainDestroyOption = Tools.GetGameOptions().m_RightClickDestroysTerrain;

		if (Input.GetMouseButton(1) && rightClickTerrainDestroyOption){
			Ray cameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(cameraRay, out hit, float.PositiveInfinity)) {
  				Vector2 hitLoc = new Vector2(hit.point.x,hit.point.y);

				// The Vector2 widens to a Vector3 with z set to 0. A radius of 5 world units with
				// an effect of -1 empties the centre texel and removes less toward the rim.
				m_Terrain.ApplyCircularBrush(hitLoc, 5, -1);


			}
		}
		// Runs after the brush, so the patches update with this frame's edits already in the data.
		m_Terrain.Update();
	}

	public ImageTerrain GetTerrain()
	{
		return m_Terrain;
	}

}
