/*
 * Checks napsmap against a small map file: loading, reading and setting tiles, undo, paste, and
 * loading a missing file. It also checks that create_sky leaves the sky unrotated.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class NapsmapTests : Scene
{
	[Fact]
	public void map_loads_from_resources_reads_writes_pastes_and_undoes_per_layer()
	{
		// 4x4 map: width, height, then layer 0 and layer 1 row by row; a flipped tile on layer 1.
		ushort[] file = new ushort[2 + 32];
		file[0] = 4; file[1] = 4;
		file[2 + 1] = 5;
		// Layer 1 starts after layer 0's 16 tiles. Then 2 + 1 * 4 picks x 2, y 1, which is read
		// back as get_tile_at(2, 1, 1).
		file[2 + 16 + 2 + 1 * 4] = (ushort)(napsmap._FLIP_X | 7);
		byte[] bytes = new byte[file.Length * 2];
		// The ushorts are copied as raw memory, two bytes each in the machine's byte order, then
		// written as a .bytes file under the resources root.
		Buffer.BlockCopy(file, 0, bytes, 0, bytes.Length);
		Directory.CreateDirectory(Path.Combine(Resources.root, "maps"));
		File.WriteAllBytes(Path.Combine(Resources.root, "maps", "napsmap_test.bytes"), bytes);

		napsmap map = make("map").AddComponent<napsmap>();
		map.tilemapWidth = map.tilemapHeight = 4;
		map.map_file = "napsmap_test";
		map.allow_undo = true;
		map.Materials = new Material[0];
		map.layers_z = new float[] { 0f, 0f };
		Host.start();

		Assert.Equal(5, map.get_tile_at(1, 0, 0));
		Assert.Equal(napsmap._FLIP_X | 7, map.get_tile_at(2, 1, 1));
		Assert.Equal(0xFF, map.get_tile_at(0, 3, 0));	// pattern end row, drawn by the mesh build
		map.set_tile_at(1, 0, 9, 0);
		Assert.Equal(9, map.get_tile_at(1, 0, 0));
		map.undo();
		Assert.Equal(5, map.get_tile_at(1, 0, 0));
		// A second undo reverses the first one, bringing back 9.
		map.undo();
		Assert.Equal(9, map.get_tile_at(1, 0, 0));
		map.paste(2, 1, 0, 2, new ushort[] { 3, 0 }, 1, false);
		Assert.Equal(3, map.get_tile_at(0, 2, 1));
		// The paste sets 3 at x 0, y 2 on layer 1 and leaves the flipped tile at x 2, y 1 as it
		// was.
		Assert.Equal(napsmap._FLIP_X | 7, map.get_tile_at(2, 1, 1));

		map.load_map_file("no_such_map", false);
		// Loading a missing file leaves every tile checked at 0 on both layers.
		Assert.Equal(0, map.get_tile_at(1, 0, 0));
		Assert.Equal(0, map.get_tile_at(2, 1, 1));
	}

	[Fact]
	public void create_sky_puts_the_sky_upright()
	{
		napsmap map = make("map").AddComponent<napsmap>();
		map.sky_prefab = make("sky").transform;
		map.create_sky(0);
		Assert.Equal(Quaternion.identity, GameObject.Find("sky(Clone)").transform.rotation);
	}
}
