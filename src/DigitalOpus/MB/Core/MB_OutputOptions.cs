/*
 * Four output targets, including one that bakes only texture atlases without meshes.
 */
namespace DigitalOpus.MB.Core{
public enum MB_OutputOptions{bakeIntoPrefab, bakeMeshsInPlace, bakeTextureAtlasesOnly, bakeIntoSceneObject}
}
