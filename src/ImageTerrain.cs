/*
 * Turns a 2D grid of density values into a grid of patches, where each patch builds geometry under
 * a parent object, and edits that grid with brushes. Initialize must run first: it sizes the patch
 * grid by rounding up and gives each patch its starting texel. Update passes the frame on to every
 * patch. The brush methods map a world point into texel space, change the texels within the brush
 * radius, and mark the nearby patches dirty. IsLocationInTerrain maps a point the same way and
 * compares one texel with the iso threshold.
 */
using UnityEngine;

public class ImageTerrain {

	protected Transform m_ParentTransform;
	protected int m_PatchResolution;
	protected ImageTerrainData m_Data;
	protected float m_IsoThreshold;
	/// <summary>
	/// Holds one over the data width and height. It maps texel indices to a unit square, and
	/// dividing by it turns unit-square coordinates back into texels.
	/// </summary>
	protected Vector2 m_GeometryScale;
	protected Vector2 m_GeometryOffset;

	protected int m_NumPatchesX;
	protected int m_NumPatchesY;
	protected ImageTerrainPatch[,] m_PatchArray;




	public ImageTerrain()
	{

	}

	public void Initialize(GameObject parentObject, int patchResolution, ImageTerrainData data, float isoThreshold, Vector2 geometryOffset,
		Material geometryEdgeMaterial, Material geometryFaceMaterial, PhysicMaterial physicMaterial)
	{
		m_ParentTransform = parentObject.transform;
		m_PatchResolution = patchResolution;
		m_Data = data;
		m_IsoThreshold = isoThreshold;

		// Example: with a 512×256 grid this is (1/512, 1/256).
		m_GeometryScale = new Vector2(1.0f/m_Data.GetWidth(), 1.0f/m_Data.GetHeight());
		m_GeometryOffset = geometryOffset;

		// Rounds up with integer division. Example: a width of 100 with a resolution of 32 gives 3
		// + 1 = 4 patches, and the last patch covers only 4 texels.
		m_NumPatchesX = m_Data.GetWidth()/patchResolution + ((m_Data.GetWidth()%patchResolution)>0?1:0);
		m_NumPatchesY = m_Data.GetHeight()/patchResolution + ((m_Data.GetHeight()%patchResolution)>0?1:0);

		m_PatchArray = new ImageTerrainPatch[m_NumPatchesX,m_NumPatchesY];

		for (int ix=0; ix<m_NumPatchesX;ix++)
		{
			for (int iy=0; iy<m_NumPatchesY;iy++)
			{
				m_PatchArray[ix,iy] = new ImageTerrainPatch();
				// Each patch starts at texel (ix*res, iy*res) and shares the same data object, so
				// changes made by the brushes are visible to every patch.
				m_PatchArray[ix,iy].Initialize(parentObject, ix*m_PatchResolution, iy*m_PatchResolution, m_PatchResolution, m_Data, m_IsoThreshold, m_GeometryScale, m_GeometryOffset, geometryEdgeMaterial, geometryFaceMaterial, physicMaterial);
			}
		}


	}

	public void Update()
	{
		for (int ix=0; ix < m_NumPatchesX;ix++)
		{
			for (int iy=0; iy < m_NumPatchesY;iy++)
			{
				m_PatchArray[ix,iy].Update();
			}
		}
	}

	public void ApplySquareBrush(Vector2 locationInWorld, float brushRadiusWorld, float brushEffect)
    {
    	// The point is taken with z set to 0 in the parent's local space, where the terrain spans
    	// -0.5 to 0.5. Adding 0.5 moves that span to 0 to 1, and dividing by the geometry scale
    	// turns it into texels. Example: with a width of 512, local x 0 becomes 0.5 and then texel
    	// 256.
    	Vector3 locationInRootSpace = this.m_ParentTransform.InverseTransformPoint(locationInWorld.x, locationInWorld.y,0);
        Vector2 locationInGeometrySpace = new Vector2(locationInRootSpace.x + 0.5f, locationInRootSpace.y + 0.5f);
        //We reverse the location scale adjust, since that is handled by the scale transform further down the line
        Vector2 locationInDataSpace = new Vector2(locationInGeometrySpace.x/m_GeometryScale.x, locationInGeometrySpace.y/m_GeometryScale.y);
        int locationInDataSpaceX = Mathf.RoundToInt(locationInDataSpace.x);
        int locationInDataSpaceY = Mathf.RoundToInt(locationInDataSpace.y);
        // Converts the world radius into texels as radius * width / scale.x. Example: a radius of
        // 5, a parent scale of 100 and a width of 512 give 25.6, which rounds to 26 texels.
        int brushRadiusInTexels = Mathf.RoundToInt(brushRadiusWorld / this.m_ParentTransform.localScale.x/m_GeometryScale.x); // assuming xy scale uniformity on terrain
        // The upper bound is exclusive, so the box spans 2r texels on each axis. Indices outside
        // the grid are ignored by the data indexer, and stored values are clamped to the 0 to 1
        // range.
        for (int ix = locationInDataSpaceX - brushRadiusInTexels; ix < locationInDataSpaceX + brushRadiusInTexels; ix++)
        {
            for (int iy = locationInDataSpaceY - brushRadiusInTexels; iy < locationInDataSpaceY + brushRadiusInTexels; iy++)
            {
                // box brush, so no distance checks
                float curVal = m_Data[ix, iy];
                m_Data[ix, iy] = curVal + brushEffect;
            }
        }
        // The enlarged radius only affects which patches are marked dirty, not which texels were
        // changed.
        brushRadiusInTexels += 1; //for a tolerance factor, and success with the boundary tests.
        // C# integer division truncates toward zero, so a slightly negative texel such as -5/32
        // maps to patch 0. Indices outside the patch grid are then skipped by the range check
        // below. Example: a centre at 256 with r 27 and a resolution of 32 gives patches 229/32 =
        // 7 through 283/32 = 8.
        int patchBoundMinX = ((locationInDataSpaceX - brushRadiusInTexels) / m_PatchResolution);
        int patchBoundMaxX = ((locationInDataSpaceX + brushRadiusInTexels) / m_PatchResolution);
        int patchBoundMinY = ((locationInDataSpaceY - brushRadiusInTexels) / m_PatchResolution);
        int patchBoundMaxY = ((locationInDataSpaceY + brushRadiusInTexels) / m_PatchResolution);
        for (int ix = patchBoundMinX; ix <= patchBoundMaxX; ix++)
        {
            for (int iy = patchBoundMinY; iy <= patchBoundMaxY; iy++)
            {
                if (( ix >= 0) && (ix < m_NumPatchesX) && ( iy >= 0 ) && (iy < m_NumPatchesY))
                {
                	// Marks the patch as changed. The data has already been edited at this point.
                	this.m_PatchArray[ix,iy].SetDirty();
                }
            }
        }
    }

    public void ApplyCircularBrush(Vector3 locationInWorld, float brushRadiusWorld, float brushEffect)
    {
    	// Uses the same mapping as the square brush. The z value of the given location is ignored.
    	Vector3 locationInRootSpace = this.m_ParentTransform.InverseTransformPoint(locationInWorld.x, locationInWorld.y,0);
        Vector2 locationInGeometrySpace = new Vector2(locationInRootSpace.x + 0.5f, locationInRootSpace.y + 0.5f);
        //We reverse the location scale adjust, since that is handled by the scale transform further down the line
        Vector2 locationInDataSpace = new Vector2(locationInGeometrySpace.x/m_GeometryScale.x, locationInGeometrySpace.y/m_GeometryScale.y);
        int locationInDataSpaceX = Mathf.RoundToInt(locationInDataSpace.x);
        int locationInDataSpaceY = Mathf.RoundToInt(locationInDataSpace.y);
        int brushRadiusInTexels = Mathf.RoundToInt(brushRadiusWorld / this.m_ParentTransform.localScale.x/m_GeometryScale.x); // assuming xy scale uniformity on terrain
        for (int ix = -brushRadiusInTexels; ix < brushRadiusInTexels; ix++)
        {
            for (int iy = -brushRadiusInTexels; iy < brushRadiusInTexels; iy++)
            {
                // Gives the distance divided by the radius, so 0 at the centre and 1 at the rim. A
                // radius of 0 skips the loops, so this division only runs when the radius is above
                // zero.
                float texelDist = Mathf.Sqrt(ix*ix + iy*iy);
                texelDist = texelDist/(brushRadiusInTexels);
                if (texelDist <= 1)
                {
                	float curVal = m_Data[locationInDataSpaceX + ix, locationInDataSpaceY + iy];
                    // The effect falls off linearly. Example: with r 26 and an offset of (13, 0),
                    // the distance is 0.5, so half of brushEffect is added.
                    m_Data[locationInDataSpaceX + ix, locationInDataSpaceY + iy] = curVal + brushEffect*(1-texelDist);
                }
            }
        }
        // Figure out which patches to notify based on the upper and lower bounds of locationInDataSpace and brushRadiusInTexels
        brushRadiusInTexels += 1; //for a tolerance factor, and success with the boundary tests.
        int patchBoundMinX = ((locationInDataSpaceX - brushRadiusInTexels) / m_PatchResolution);
        int patchBoundMaxX = ((locationInDataSpaceX + brushRadiusInTexels) / m_PatchResolution);
        int patchBoundMinY = ((locationInDataSpaceY - brushRadiusInTexels) / m_PatchResolution);
        int patchBoundMaxY = ((locationInDataSpaceY + brushRadiusInTexels) / m_PatchResolution);
        for (int ix = patchBoundMinX; ix <= patchBoundMaxX; ix++)
        {
            for (int iy = patchBoundMinY; iy <= patchBoundMaxY; iy++)
            {
                if (( ix >= 0) && (ix < m_NumPatchesX) && ( iy >= 0 ) && (iy < m_NumPatchesY))
                {
                	this.m_PatchArray[ix,iy].SetDirty();
                }
            }
        }
    }

    public bool IsLocationInTerrain(Vector3 locationInWorld)
    {
    	Vector3 locationInRootSpace = this.m_ParentTransform.InverseTransformPoint(locationInWorld.x, locationInWorld.y,0);
        Vector2 locationInGeometrySpace = new Vector2(locationInRootSpace.x + 0.5f, locationInRootSpace.y + 0.5f);
        //We reverse the location scale adjust, since that is handled by the scale transform further down the line
        Vector2 locationInDataSpace = new Vector2(locationInGeometrySpace.x/m_GeometryScale.x, locationInGeometrySpace.y/m_GeometryScale.y);
        int locationInDataSpaceX = Mathf.RoundToInt(locationInDataSpace.x);
        int locationInDataSpaceY = Mathf.RoundToInt(locationInDataSpace.y);

        // A point outside the grid reads as 0, so it counts as terrain only if the threshold is 0
        // or less.
        float curVal = m_Data[locationInDataSpaceX, locationInDataSpaceY];
        if (curVal >= m_IsoThreshold)
        {
        	return true;
        }

        return false;

    }

}
