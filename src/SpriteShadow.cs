using UnityEngine;

public class SpriteShadow : MonoBehaviour
{
    public Material shadowMaterial;
	//Layer to Raycast and catch shadow plane
	public int raycastLayer;
	public float spriteSize = 1.0f;
	//Shadow offset from ray hit
	public float shadowOffsetY = 0.05f;

	//Cache Refernces --------
	private Transform myTransform;
	private GameObject objShadow;
	private Transform shadowTransform;
	private Mesh shadowMesh;
    //------------------------

	//Private Refernces -------
	//Casting Ray
	private Ray ray;
	private RaycastHit rayHit;	
	//Raycast Layer
	private int rayMask;
	//Ray Origin
	private Vector3 startRay;
	//Shadow Position
	private Vector3 shadowPos;
	private MeshRenderer shadowRenderer;
	//-------------------------
	
    void Awake()
    {
        myTransform = transform;

        // The shadow is a child object, so it is destroyed together with its sprite.
        objShadow = new GameObject("SpriteShadow");
        shadowTransform = objShadow.transform;

        shadowTransform.parent = transform;
		shadowTransform.localPosition = Vector3.zero;
		shadowTransform.localRotation = Quaternion.identity;
		
        MeshFilter shadowFilter = (MeshFilter)objShadow.AddComponent(typeof(MeshFilter));
        shadowRenderer = (MeshRenderer)objShadow.AddComponent(typeof(MeshRenderer));
        shadowRenderer.material = shadowMaterial;

		//Take handle to Shadow Mesh
		shadowMesh = shadowFilter.mesh;

		//Create Raycast mask
		rayMask = 0;
		// One bit for the layer, e.g. layer 8 gives mask 256.
		rayMask |= 1 << raycastLayer;
		
    }

    void Start()
    {
		// A flat quad in the XZ plane, spriteSize wide, centered on the pivot. The mesh is built
		// in Start, so spriteSize changes after Start have no effect.
		Vector3 [] vertices = new Vector3[4];
		Vector2[] uv = new Vector2[4];
		int[] triangles = new int[6];

		float halfSpriteSize = spriteSize/2.0f;

		//Generate Verticies
		//Allows the shadow to be rotated along with the parents
		//Refrain from doing this as a build function
		//Instead Mesh Verticies are hardcoded for better performance
		vertices[0] = new Vector3(-halfSpriteSize, 0.0f, -halfSpriteSize);
		vertices[1] = new Vector3(-halfSpriteSize,0.0f, halfSpriteSize);
		vertices[2] = new Vector3(halfSpriteSize,0.0f, halfSpriteSize);
		vertices[3] = new Vector3(halfSpriteSize, 0.0f, -halfSpriteSize);
		
		//Generate UV
		uv[0] = new Vector2(0.0f,0.0f);
		uv[1] = new Vector2(0.0f,1.0f);
		uv[2] = new Vector2(1.0f,1.0f);
		uv[3] = new Vector2(1.0f,0.0f);				
		
		//Generate Triangles
		triangles[0] = 0;
		triangles[1] = 1;
		triangles[2] = 2;
		triangles[3] = 0;
		triangles[4] = 2;
		triangles[5] = 3;

		//Clear
		shadowMesh.Clear();

		//Apply 
		shadowMesh.vertices = vertices;
		shadowMesh.uv = uv;
		shadowMesh.triangles = triangles;

        ray = new Ray(Vector3.zero, new Vector3(0.0f, -1.0f, 0.0f));
    }

    void Update()
    {


		startRay = myTransform.position;
		// The ray starts 1 unit above the pivot so ground at the pivot's own height is still hit;
		// the ray reaches 100 units down.
		startRay.y += 1.0f;
		
		ray.origin = startRay;
		
		if (Physics.Raycast(ray, out rayHit, 100.0f, rayMask))
		{
			//Enable shadow display
			shadowRenderer.enabled = true;
			
			shadowPos = rayHit.point;
			// The small lift keeps the quad off the hit surface to avoid z-fighting.
			shadowPos.y += shadowOffsetY;
			shadowTransform.position = shadowPos;
			// Tilts the quad to match the slope under the sprite.
			shadowTransform.rotation = Quaternion.FromToRotation(Vector3.up ,rayHit.normal);
			
		}
		else
		{
			//Disable Shadow Display
			shadowRenderer.enabled = false;
			//Move Away
			shadowTransform.position = new Vector3(0.0f, -10000.0f, 0.0f);
		}
    }
}
