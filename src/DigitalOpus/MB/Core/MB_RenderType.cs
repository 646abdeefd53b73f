/*
 * Distinguishes a plain MeshRenderer from a SkinnedMeshRenderer as the render type.
 */
namespace DigitalOpus.MB.Core{
public enum MB_RenderType{meshRenderer, skinnedMeshRenderer}
}
