/*
 * Selects the texture packing algorithm: Unity's PackTextures or one of two MeshBaker packer
 * variants.
 */
using UnityEngine;

namespace DigitalOpus.MB.Core{
    public enum MB2_PackingAlgorithmEnum
    {
        UnitysPackTextures, MeshBakerTexturePacker, MeshBakerTexturePacker_Fast
    }
}
