/*
 * Builds a two-layer tile map and turns it into up to four quad meshes on child objects named
 * "layer", both in play and, through ExecuteInEditMode, in the editor. Tile values are ushorts
 * stored layer after layer in one array. Loading a map resource, pasting, undo and create all
 * write that array, and GenerateTilemap reads it to rebuild meshes, colliders and UVs. Start, and
 * later Update when reloadAndCommit is set, load up to three tile sheets and an optional map, and
 * build meshes when the map, tile_set or auto_generate calls for it. The chosen sheet is pushed
 * onto layer materials and into child napsmap components, and enabled_mask decides which layers
 * can be read, written and shown.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class napsmap : MonoBehaviour
{
	/// <summary>
	/// Tint written to Materials[0] and the layer materials by assign_tiles, and to every layer's
	/// shared material on each Update.
	/// </summary>
	public Color color = new Color(1.0f,1.0f,1.0f,1.0f); 

	public int tilemapWidth = 128;
	public int tilemapHeight = 128;
	public float tileWidth = 0.5f;
	public float tileHeight = 0.5f;

	/// <summary>
	/// Number of tile columns and rows in the sheet texture; GenerateTilemap divides the UV range
	/// by these, so they must match the sheet's layout.
	/// </summary>
	public int w_tiles = 16;
	public int h_tiles = 16;

	/// <summary>
	/// Request flag consumed by Update, which runs generate once and then clears it.
	/// </summary>
	public bool reloadAndCommit = false;
	public bool resizeMap = false;

	public bool _generateMeshCollider = true; 

	public bool allow_undo = false;
	public bool auto_generate = false;

	/// <summary>
	/// Setting the collider choice runs Update at once, so the reload and mesh rebuild happen
	/// inside the setter and not on the next frame.
	/// </summary>
	public bool GenerateMeshCollider
    {
        set
        {
			_generateMeshCollider = value;
			reloadAndCommit = true;
			Update();
        }
    }

	public bool tile_set = false;

	private Transform map_sky;
	private bool initialized = false; 

	/// <summary>
	/// UV inset applied on every side of a tile so sampling stays inside that tile's cell of the
	/// sheet and does not pick up its neighbours.
	/// </summary>
	private float BleedingOffset = 0.0006f; 

	private GameObject[] layers = null;
	private Texture tiles_texture = null;
	private Texture col_tiles_texture = null;
	private Texture[] tiles_textures = null;
	private Texture[] col_tiles_textures = null;
	public string map_file;
	public string tile_file = "";
	public string sky_file = "";
	public Transform sky_prefab;

	public string tile_file_2 = "";
	public string sky_file_2 = "";
	public Transform sky_prefab_2;

	public string tile_file_3 = "";
	public string sky_file_3 = "";
	public Transform sky_prefab_3;

	/// <summary>
	/// Z depth of each tile layer's quads, indexed by tile layer 0 or 1; when null, every quad is
	/// placed at z = 0.
	/// </summary>
	public float[] layers_z; 

	/// <summary>
	/// Sheet slot waiting to be assigned once its textures are loaded; -1 means no request is
	/// pending.
	/// </summary>
	private int book_assign_tiles = -1; 

	/// <summary>
	/// Two layers of tilemapWidth * tilemapHeight values; cell (x, y) of layer l is at x + y *
	/// tilemapWidth + l * tilemapWidth * tilemapHeight.
	/// </summary>
	private ushort[] tiles;
	private ushort[] undo_tiles = null;

	public Material[] Materials;

	/// <summary>
	/// Bit layout of a tile value: bits 0-12 are the sheet index (T_MASK), bit 13 is a mark, bit 14
	/// flips horizontally and bit 15 flips vertically; M_MASK clears only the mark bit.
	/// </summary>
	public static ushort _FLIP_X = 0x4000;
	public static ushort _FLIP_Y = 0x8000;
	public static ushort _MARK = 0x2000;
	public static ushort T_MASK = 0x1FFF;
	public static ushort M_MASK = 0xDFFF; 

	/// <summary>
	/// One slot per generated mesh, indexed layer + sp * 2, which is the same index as the matching
	/// entry in layers.
	/// </summary>
	private MeshFilter[] meshFilter;
	private MeshCollider[] meshCollider; 
	private MeshRenderer[] meshRenderer;
	private Mesh[] mesh;

	public void set_enabled_mask(int _m)
	{
		enabled_mask = _m; 
	}

	public Texture get_col_tiles()
	{
		return col_tiles_texture; 
	}

	public Texture get_tex_tiles()
	{
		return tiles_texture; 
	}

	/// <summary>
	/// If the sheet for slot t is not loaded yet, the request is stored and Update retries it every
	/// frame until both textures of that slot exist.
	/// </summary>
	public void assign_tiles(int t)
	{
		if (tiles_textures == null ||
		    col_tiles_textures == null ||
		    tiles_textures[t] == null ||
		    col_tiles_textures[t] == null) {
			book_assign_tiles = t;
		} else {
			assign_tiles(tiles_textures [t], col_tiles_textures [t]);
		}
	}

	/// <summary>
	/// Puts the sheet on Materials[0] and on each found layer's material, then repeats the call on
	/// every direct child carrying a napsmap.
	/// </summary>
	public void assign_tiles(Texture ttx, Texture cttx)
	{
		tiles_texture = ttx;
		col_tiles_texture = cttx;
		if (Materials[0] != null) {
			Materials [0].mainTexture = ttx;
			Materials [0].color = color; 
		}

		if (layers != null) {
			if (layers [0] != null) {
				layers[0].GetComponent<Renderer>().material.mainTexture = ttx;
				layers[0].GetComponent<Renderer>().material.color = color; 
			}

			if (layers [1] != null) {
				layers[1].GetComponent<Renderer>().material.mainTexture = ttx;
				layers[1].GetComponent<Renderer>().material.color = color; 
			}

			if (layers [2] != null) {
				layers[2].GetComponent<Renderer>().material.mainTexture = ttx;
				layers[2].GetComponent<Renderer>().material.color = color; 
			}

			if (layers [3] != null) {
				layers[3].GetComponent<Renderer>().material.mainTexture = ttx;
				layers[3].GetComponent<Renderer>().material.color = color; 
			}
		}

		// Each child's own call recurses into its own children, so the sheet reaches nested maps
		// at any depth.
		for (int i = 0; i < (this.transform.childCount); i ++)
		{
			napsmap b = this.transform.GetChild (i).gameObject.GetComponent<napsmap>(); 
			if (b) {
				b.assign_tiles(ttx, cttx); 
			}
		}
	}

	/// <summary>
	/// The colour sheet comes from "tiles/" when the current screen resolution is at least 1024
	/// pixels wide and from "tiles/IOS/" otherwise; the collision sheet always comes from
	/// "tiles/c_" plus the same path.
	/// </summary>
	public void load_tile_file(string path, int t)
	{
		if (Screen.currentResolution.width >= 1024) {
			tiles_textures [t] = Resources.Load ("tiles/" + path) as Texture;
		} else {
			tiles_textures [t] = Resources.Load ("tiles/IOS/" + path) as Texture;
		}

		col_tiles_textures [t] = Resources.Load ("tiles/c_" + path) as Texture;
	}

	public void load_map_file(string path, bool gen)
	{
		TextAsset asset = Resources.Load ("maps/" + path) as TextAsset; 

		if (asset) {
			byte[] bytes = asset.bytes; 

			load_map_data (bytes, gen); 
		} else {

			// With no map asset found, the map falls back to an empty grid of the current size,
			// built at once.
			create (tilemapWidth, tilemapHeight, null, true); 
		}
	}

	/// <summary>
	/// Swaps the current tiles with the saved copy; create stores the restored grid as the undo
	/// copy, and the copy step after it puts the pre-undo grid back there, so calling undo twice
	/// returns to where it started.
	/// </summary>
	public void undo()
	{
		if (!allow_undo) {
			return; 
		}
		ushort[] u_swap = new ushort[tilemapWidth*tilemapHeight*2]; 
		System.Buffer.BlockCopy (tiles, 0, u_swap, 0, tilemapWidth * tilemapHeight * 2 * 2);
		create (tilemapWidth, tilemapHeight, undo_tiles, true); 
		// Needs undo_tiles to exist already, which takes an earlier save_undo with allow_undo set.
		System.Buffer.BlockCopy (u_swap, 0, undo_tiles, 0, tilemapWidth * tilemapHeight * 2 * 2);
	}

	public void save_undo()
	{
		if (!allow_undo) {
			return; 
		}
		if (undo_tiles == null) {
			undo_tiles = new ushort[tilemapWidth*tilemapHeight*2]; 
		}
		System.Buffer.BlockCopy (tiles, 0, undo_tiles, 0, tilemapWidth * tilemapHeight * 2 * 2);
	}

	/// <summary>
	/// Bit 0 enables tile layer 0 and bit 1 tile layer 1; the default of 3 enables both.
	/// </summary>
	int enabled_mask = 3;

	/// <summary>
	/// Returns 0 for a disabled layer or a cell outside the grid, so callers can probe past the
	/// edges without checks.
	/// </summary>
	public ushort get_tile_at(int x, int y, int lyr)
	{
		if ((enabled_mask & (1 << lyr)) == 0) {
			return 0; 
		}

		if (x < 0 || x >= tilemapWidth) {
			return 0; 
		}
		if (y < 0 || y >= tilemapHeight) {
			return 0; 
		}
		return tiles [x + y*tilemapWidth + lyr*tilemapWidth*tilemapHeight]; 
	}

	public void set_tile_at(int x, int y, ushort t, int lyr)
	{
		if ((enabled_mask & (1 << lyr)) == 0) {
			return; 
		}

		if (x < 0 || x >= tilemapWidth) {
			return; 
		}
		if (y < 0 || y >= tilemapHeight) {
			return; 
		}
		tiles [x + y*tilemapWidth + lyr*tilemapWidth*tilemapHeight] = t; 
	}

	public ushort[] get_tiles()
	{
		return tiles; 
	}

	/// <summary>
	/// Data starts with two ushorts, source width and height, followed by both layers of that size,
	/// read in the platform's byte order; the source is cropped into a zeroed grid of the current
	/// size.
	/// </summary>
	public void load_map_data(byte[] data, bool gen)
	{
		ushort[] in_tiles = new ushort[(data.Length - 4)/2];
		ushort[] size = new ushort[2]; 
		System.Buffer.BlockCopy (data, 0, size, 0, 4);
		System.Buffer.BlockCopy (data, 4, in_tiles, 0, data.Length-4);

		ushort[] n_tiles = new ushort[tilemapWidth*tilemapHeight*2]; 

		for (int l = 0; l < 2; l ++)
		{
		for (int i = 0; i < size [0]; i++) {
			for (int j = 0; j < size [1]; j++) {
					if (i<tilemapWidth && j <tilemapHeight)
					{
					// For example, a 64 by 32 source loaded into a 128 by 128 map fills columns
					// 0-63 and rows 0-31 of each layer and leaves the rest 0.
					n_tiles [(l * tilemapWidth * tilemapHeight) + i + j * tilemapWidth] = 
							in_tiles [i + j * size [0] + l * size [0] * size [1]];
					}
			}	
		}
		}

		create (tilemapWidth, tilemapHeight, n_tiles, gen);
	}

	/// <summary>
	/// In tile_set mode, layer 0 shows the sheet itself: each cell holds its own row-major index,
	/// and layer 1 stays empty.
	/// </summary>
	public void regenerate()
	{
		if (!tile_set) {
			create (tilemapWidth, tilemapHeight, null, true);
		} else {
			tiles = new ushort[tilemapWidth * tilemapHeight * 2]; 
			for (int i = 0; i < tilemapHeight; i ++)
			{
				for (int j = 0; j < tilemapWidth; j ++)
				{
					// With a width of 16, cell (3, 2) gets 3 + 2 * 16 = 35.
					tiles [j + i * tilemapWidth] = (ushort)(j + i * tilemapWidth);
				}
			}
			create (tilemapWidth, tilemapHeight, tiles, true); 
			save_undo (); 
		}
	}

	/// <summary>
	/// Reload path used by Update; the map is loaded without building a mesh, so the mesh is built
	/// only once at the end.
	/// </summary>
	private void generate()
	{
		bool gen = false; 

		if (tile_file_3.Length > 0) {
			load_tile_file (tile_file_3, 2); 
		}

		if (tile_file_2.Length > 0) {
			load_tile_file (tile_file_2, 1); 
		}

		if (tile_file.Length > 0) {
			load_tile_file (tile_file, 0); 

			assign_tiles (tiles_textures [0], col_tiles_textures [0]); 
		}

		if (map_file.Length > 0) {
			load_map_file (map_file, false); 
			gen = true; 
		}

		if (tile_set) {
			regenerate (); 
		}

		if (gen) {
			GenerateTilemap ();
		}

		assign_tiles (tiles_texture, col_tiles_texture); 
	}
	/// <summary>
	/// Allocates the per-mesh component arrays only on the first call, so both Start and
	/// GenerateTilemap can call it.
	/// </summary>
	void initialize()
	{
		if (initialized) {
			return;
		}


		meshFilter = new MeshFilter[4];
		meshCollider = new MeshCollider[4];
		meshRenderer = new MeshRenderer[4];
		mesh = new Mesh[4];

		initialized = true;
	}

	void Start()
	{
		tiles_textures = new Texture[3]; 
		col_tiles_textures = new Texture[3]; 
		enabled_mask = 3;

		if (this.transform.parent != null) {
			napsmap n = this.transform.parent.gameObject.GetComponent<napsmap> ();
			// Without one on the parent, the grandparent's napsmap is looked up; a nested map then
			// loads no tile sheet of its own and takes it from assign_tiles.
			if (!n && this.transform.parent.transform.parent != null) {
				n = this.transform.parent.transform.parent.gameObject.GetComponent<napsmap> ();
			}

			if (n) {
				tile_file = ""; 
			}
		}

		initialize ();

		int lyr = 0;
		layers = new GameObject[4];
		layers[0] = null;
		layers[1] = null;
		layers[2] = null;
		layers[3] = null;

		// Up to four children whose names contain "layer" are taken in child order; any more are
		// ignored.
		for (int i = 0; i < (this.transform.childCount); i ++)
		{
			if (this.transform.GetChild (i).gameObject.name.Contains ("layer")) {
				layers[lyr] = this.transform.GetChild (i).gameObject;
				lyr += 1; 
				if (lyr >= 4) {
					break;
				}
			}
		}

		if (tile_file_3.Length > 0) {
			load_tile_file (tile_file_3, 2); 
		}

		if (tile_file_2.Length > 0) {
			load_tile_file (tile_file_2, 1); 
		}

		if (tile_file.Length > 0) {
			load_tile_file (tile_file, 0); 

			assign_tiles (tiles_textures [0], col_tiles_textures [0]); 
		}

		if (map_file.Length > 0) {
			load_map_file (map_file, true); 
		}

		if (tile_set) {
			regenerate (); 
		}

		if (auto_generate) {
			GenerateTilemap (); 
		}
	}

	/// <summary>
	/// The previous sky is destroyed first; no sky is made unless sky_prefab is set, even for
	/// indices 1 and 2, and the new one is placed at the world origin without a parent.
	/// </summary>
	public void create_sky(int sk)
	{
		if (map_sky) {
			Destroy (map_sky.gameObject); 
		}

		if (sky_prefab) {
			switch (sk) {
			case 0:
				map_sky = Instantiate (sky_prefab, new Vector3 (0, 0, 0), Quaternion.identity)as Transform;
					break; 
			case 1:
				if (sky_prefab_2) {
					map_sky = Instantiate (sky_prefab_2, new Vector3 (0, 0, 0), Quaternion.identity)as Transform;
				}
					break; 
			case 2:
				if (sky_prefab_3) {
					map_sky = Instantiate (sky_prefab_3, new Vector3 (0, 0, 0), Quaternion.identity)as Transform;
				}
					break; 
			}
		}
	}

	/// <summary>
	/// Copies a w by h block onto the grid at (px, py): with from_map the block holds both layers
	/// back to back, otherwise only layer lyr. Cells off the grid or on disabled layers are
	/// skipped, and the mesh is rebuilt afterwards.
	/// </summary>
	public void paste(int w, int h, int px, int py, ushort[] tl, int lyr, bool from_map)
	{
		if (tl == null) {
			return; 
		}

		if (tiles != null) {
			if (from_map) {
				for (int x = 0; x < 2; x ++) {			
					for (int j = 0; j < h; j++) {
						for (int i = 0; i < w; i++) {

							if ((enabled_mask & (1 << x)) == 0) {
								continue; 
							}

							int ux = px + i;
							if (ux < 0 || ux >= tilemapWidth) {
								continue;
							}
							int uy = py + j;
							if (uy < 0 || uy >= tilemapHeight) {
								continue;
							}

				// A cell whose index bits are 0 counts as transparent and leaves the grid
				// unchanged; flag bits of copied cells are kept.
				int t = tl [(i) + (j) * w + (x) * w * h] & T_MASK; 

							if (t != 0) {
								tiles [ux + uy * tilemapWidth + (x) * tilemapWidth * tilemapHeight] = tl [(i) + (j) * w + (x) * w * h]; 
							}
						}
					}
				}
			} else if ((enabled_mask & (1 << lyr)) != 0) {
				for (int j = 0; j < h; j++) {
					for (int i = 0; i < w; i++) {

						int ux = px + i;
						if (ux < 0 || ux >= tilemapWidth) {
							continue;
						}
						int uy = py + j;
						if (uy < 0 || uy >= tilemapHeight) {
							continue;
						}

						int t = tl [(i) + (j) * w] & T_MASK; 
						if (t != 0) {
							tiles [ux + uy * tilemapWidth + lyr * tilemapWidth * tilemapHeight] = tl [(i) + (j) * w]; 
						}
					}
				}
			}
		}

		GenerateTilemap (); 
	}

	/// <summary>
	/// Replaces the grid with a zeroed w by h two-layer array; a non-null tl must hold at least w *
	/// h * 2 values, and the result becomes the undo copy.
	/// </summary>
	public void create(int w, int h, ushort[] tl, bool gen)
	{
		tilemapWidth = w;
		tilemapHeight = h;

		tiles = new ushort[w * h * 2];

		if (tl == null) {
		} else {
			System.Buffer.BlockCopy (tl, 0, tiles, 0, w * h * 2 * 2);
		}
		save_undo (); 

		if (gen) {
			GenerateTilemap ();
		}
	}

	/// <summary>
	/// Runs each frame, and in the editor too, to apply enabled_mask and colour, retry a pending
	/// sheet request and handle the reload flag.
	/// </summary>
	void Update()
	{
		if (layers != null) {
			if (layers [0]) {
				if ((enabled_mask & 1) == 0) {
					layers [0].GetComponent<Renderer> ().enabled = false; 
				} else {
					layers [0].GetComponent<Renderer> ().enabled = true; 
				}
			}

			if (layers [1]) {
				if ((enabled_mask & 2) == 0) {
					layers [1].GetComponent<Renderer> ().enabled = false; 
				} else {
					layers [1].GetComponent<Renderer> ().enabled = true; 
				}
			}

			// Layers 2 and 3 are the lower halves of tile layers 0 and 1, so they follow mask bits
			// 1 and 2 like layers 0 and 1.
			if (layers [2]) {
				if ((enabled_mask & 1) == 0) {
					layers [2].GetComponent<Renderer> ().enabled = false; 
				} else {
					layers [2].GetComponent<Renderer> ().enabled = true; 
				}
			}

			if (layers [3]) {
				if ((enabled_mask & 2) == 0) {
					layers [3].GetComponent<Renderer> ().enabled = false; 
				} else {
					layers [3].GetComponent<Renderer> ().enabled = true; 
				}
			}

			if (layers [0] != null) {
				layers [0].GetComponent<Renderer> ().sharedMaterial.color = color;
			}

			if (layers [1] != null) {
				layers [1].GetComponent<Renderer> ().sharedMaterial.color = color;
			}

			if (layers [2] != null) {
				layers [2].GetComponent<Renderer> ().sharedMaterial.color = color;
			}

			if (layers [3] != null) {
				layers [3].GetComponent<Renderer> ().sharedMaterial.color = color;
			}
		}

		// The request is cleared before retrying; assign_tiles stores it again if the sheet is
		// still missing.
		if (book_assign_tiles != -1) {
			int t = book_assign_tiles;
			book_assign_tiles = -1; 
			assign_tiles (t); 
		}

		if (reloadAndCommit)
		{
			generate();

			reloadAndCommit = false;
		}

		if (resizeMap)
		{

			resizeMap = false;
		}
	}

	/// <summary>
	/// Gathers the layer children again and resets their positions, then builds one mesh per child.
	/// </summary>
	public void GenerateTilemap()
	{
		initialize();

		int lyr = 0;
		layers = new GameObject[4];
		layers[0] = null;
		layers[1] = null;
		layers[2] = null;
		layers[3] = null;

		for (int i = 0; i < (this.transform.childCount); i ++)
		{
			if (this.transform.GetChild (i).gameObject.name.Contains ("layer")) {
				layers[lyr] = this.transform.GetChild (i).gameObject;
				layers[lyr].transform.localPosition = new Vector3 (0, 0, 0); 
				lyr += 1; 
				if (lyr >= 4) {
					break;
				}
			}
			
		}

		// Without any layer child, four empty "layer" children are created under this object.
		if (lyr <= 0)
		{
			layers[0] = new GameObject();
			layers[1] = new GameObject();
			layers[2] = new GameObject();
			layers[3] = new GameObject();

			layers[0].transform.parent = this.transform;
			layers[1].transform.parent = this.transform;
			layers[2].transform.parent = this.transform;
			layers[3].transform.parent = this.transform;

			layers[0].transform.localPosition = new Vector3(0, 0, 0);
			layers[1].transform.localPosition = new Vector3(0, 0, 0);
			layers[2].transform.localPosition = new Vector3(0, 0, 0);
			layers[3].transform.localPosition = new Vector3(0, 0, 0);

			layers[0].name = "layer";
			layers[1].name = "layer";
			layers[2].name = "layer";
			layers[3].name = "layer";
		}

		// Mesh slots: 0 is tile layer 0 upper half, 1 is tile layer 1 upper half, 2 is tile layer
		// 0 lower half, 3 is tile layer 1 lower half.
		if (layers[0] != null)
			GenerateTilemap(layers[0].transform, 0, 0, _generateMeshCollider);

		if (layers[1] != null)
			GenerateTilemap(layers[1].transform, 1, 0, _generateMeshCollider);

		if (layers[2] != null)
			GenerateTilemap(layers[2].transform, 0, 1, _generateMeshCollider);

		if (layers[3] != null)
			GenerateTilemap(layers[3].transform, 1, 1, _generateMeshCollider);
	}

	/// <summary>
	/// Rebuilds one mesh from rows of one tile layer: sp 0 takes the upper half of the rows and sp
	/// 1 the lower half. The old MeshFilter and its mesh are destroyed, a collider is added or
	/// removed to match mesh_collision, and one quad is emitted per non-empty cell.
	/// </summary>
	public void GenerateTilemap(Transform t, int layer, int sp, bool mesh_collision)
	{
		if (t.gameObject.GetComponent<MeshFilter>() != null)
		{
			DestroyImmediate(t.gameObject.GetComponent<MeshFilter>());
			DestroyImmediate(mesh [layer + (sp * 2)]);
			mesh [layer + (sp * 2)] = null;
		}

		meshFilter[layer + (sp * 2)] = t.gameObject.AddComponent<MeshFilter>();
		mesh[layer + (sp * 2)] = new Mesh();

		if (t.gameObject.GetComponent<MeshCollider>() == null)
		{
			if (mesh_collision)
			{
				meshCollider[layer + (sp * 2)] = t.gameObject.AddComponent<MeshCollider>();
			}
		}
		else
		{
			if (!mesh_collision)
			{
				DestroyImmediate(t.gameObject.GetComponent<MeshCollider>());
				meshCollider [layer + (sp * 2)] = null;
			}
			else if (mesh_collision)
			{
				meshCollider [layer + (sp * 2)] = t.gameObject.GetComponent<MeshCollider>();
			}
		}

		if (t.gameObject.GetComponent<MeshRenderer>()==null)
		{
			meshRenderer[layer + (sp * 2)] = t.gameObject.AddComponent<MeshRenderer>();
			meshRenderer [layer + (sp * 2)].receiveShadows = false;
		}
		else
		{
			meshRenderer[layer + (sp * 2)] = t.gameObject.GetComponent<MeshRenderer>();
		}

		List<Vector3> vertices = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		Dictionary<int, List<int>> submeshes = new Dictionary<int, List<int>>();
		
		// Depth comes from the tile layer, so both halves of the same layer sit at the same z.
		float zo = 0.0f;
		if (layers_z != null) {
			zo = layers_z [layer]; 
		}
		int vc = -1;

		submeshes.Add(0, new List<int>());

		float step_u = 0.0f;
		float step_v = 0.0f;

		Texture tx = null; 

		if (Materials.Length > 0 && Materials[0]) {
			tx = Materials [0].mainTexture; 
		}

		// Without a main texture on Materials[0], both steps stay 0 and every UV is the same
		// point.
		if (tx) {
			step_u = (1.0f / w_tiles); 
			step_v = (1.0f / h_tiles);
		}
		
		float bo = BleedingOffset; 

		int map_m_size = 0;

		map_m_size = layer * tilemapWidth * tilemapHeight; ;

		for (int j = 0; j < tilemapHeight*tilemapWidth; j ++) {
			tiles[j + map_m_size] &= M_MASK; 
		}

		if (!tile_set) {
		for (int j = 3; j < tilemapHeight; j+=4) {
			for (int i = 0; i < tilemapWidth; i ++) {
				tiles [i + (j * tilemapWidth)] = 0xFF; 
			}
		}
		}

		for (int j = 0; j < tilemapHeight*tilemapWidth; j ++) {
			tiles[j + map_m_size] &= M_MASK; 
		}

		// Splitting rows keeps each mesh smaller: a 128 by 128 layer gives rows 0-63 and 64-127,
		// at most 8192 quads or 32768 vertices each.
		int strt_i = 0; 
		int fin_i = tilemapHeight;

		if (sp == 0) {
			strt_i = 0;
			fin_i = (tilemapHeight / 2);
		} else {
			strt_i = (tilemapHeight / 2);
			fin_i = (tilemapHeight);
		}

		// Centres the map horizontally and shifts it up; with 128 by 128 tiles of 0.5, the offset
		// is (-32, 31.5), so row 0 spans y 31.5 to 32.
		Vector3 offset = new Vector3 (-(tileWidth * tilemapWidth) / 2.0f, (tileHeight * (tilemapHeight - 2)) / 2.0f, 0); 

		Debug.Log("sp " + sp.ToString() + " sm " + strt_i.ToString() + " sh " + fin_i.ToString()); 

		for (int j = strt_i; j < fin_i; j += 1)
		{
			ushort cnt_h = 1;
			ushort step_h = 1;

			for (int i = 0; i < tilemapWidth; i += cnt_h)
			{
				bool fx = false;
				bool fy = false;

				ushort tv = tiles[(i)+(((tilemapWidth) * j)) + map_m_size];
				// Marked cells are skipped; the mark bits were cleared just above, so this only
				// applies to marks set elsewhere while the loop runs.
				if ((tv & (_MARK)) == (_MARK)) {
					continue; 
				}

				ushort wt = (ushort)(tv & (T_MASK));

				if ((tv & (_FLIP_X)) == (_FLIP_X))
				{
					fx = true;
				}
				if ((tv & (_FLIP_Y)) == (_FLIP_Y))
				{
					fy = true; 
				}
				if (wt == 0)
					continue;

				// cnt_h and step_h stay 1, so each cell becomes its own one-tile quad and the flip
				// corrections to wt below subtract zero.
				cnt_h = 1;
				step_h = 1;

				step_h = 1; 
	
				Vector3 p1 = new Vector3(i * tileWidth, -1 * (tileHeight * (j + (step_h - 1))), 0);
				Vector3 p4 = p1 + new Vector3(tileWidth * cnt_h, tileHeight * step_h, 0);

				p1 += offset; 
				p4 += offset;

				Vector3 v1 = new Vector3 (p1.x, p1.y, zo);
				Vector3 v2 = new Vector3 (p4.x, p1.y, zo);
				Vector3 v3 = new Vector3 (p1.x, p4.y, zo);
				Vector3 v4 = new Vector3 (p4.x, p4.y, zo);
				
				vertices.Add(v1);
				vertices.Add(v2);
				vertices.Add(v3);
				vertices.Add(v4);
				
				// vc is the index of the last vertex added; after the first quad it is 3, giving
				// triangles 0, 2, 1 and 1, 2, 3.
				vc += 4;

				submeshes[0].Add(vc - 3);
				submeshes[0].Add(vc - 1);
				submeshes[0].Add(vc - 2);
				submeshes[0].Add(vc - 2);
				submeshes[0].Add(vc - 1);
				submeshes[0].Add(vc);
				
				if (fx) {
					wt -= (ushort)(cnt_h - 1);
				}

				if (fy) {
					wt -= (ushort)((step_h - 1) * w_tiles); 
				}
				
				// Sheet column is wt % w_tiles and row from the top is wt / w_tiles. With a 16 by
				// 16 sheet and wt = 35: u runs from 0.1875 + bo to 0.25 - bo, and v from 0.8125 +
				// bo to 0.875 - bo.
				float su = step_u * (wt % w_tiles) + bo; 
				float eu = step_u * (wt % w_tiles) + (step_u * cnt_h) - bo; 
				float sv = 1.0f - step_v * (step_h) - step_v * (wt / w_tiles) + bo; 
				float ev = 1.0f - step_v * (step_h) - step_v * (wt / w_tiles) + (step_v * step_h) - bo;
				
				// Flips swap the UV ends instead of moving the vertices.
				if (fx) {
					float temp = su;

					su = eu;
					eu = temp; 
				}
				if (fy) {
					float temp = sv;

					sv = ev; 
					ev = temp; 
				}
				uvs.Add(new Vector2(su, sv));
				uvs.Add(new Vector2(eu, sv));
				uvs.Add(new Vector2(su, ev));
				uvs.Add(new Vector2(eu, ev));

			}
		}

		mesh[layer + (sp * 2)].vertices = vertices.ToArray();
		mesh[layer + (sp * 2)].uv = uvs.ToArray();
		mesh[layer + (sp * 2)].triangles = submeshes[0].ToArray();

		meshFilter[layer + (sp * 2)].mesh = mesh[layer + (sp * 2)];
		
		mesh[layer + (sp * 2)].RecalculateNormals();
		mesh[layer + (sp * 2)].RecalculateBounds();

		mesh[layer + (sp * 2)].Optimize();
		
		// The collider is handed the newly built mesh only when collision is on, matching the
		// component set up at the start.
		if (mesh_collision)
		{
			meshCollider [layer + (sp * 2)].sharedMesh = null;
			meshCollider [layer + (sp * 2)].sharedMesh = mesh[layer + (sp * 2)];
		}

		meshRenderer[layer + (sp * 2)].materials = Materials;

		for (int j = 0; j < tilemapHeight*tilemapWidth; j ++) {
			tiles[j + map_m_size] &= M_MASK; 
		}
	}
}
