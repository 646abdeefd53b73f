using UnityEngine;

namespace DigitalOpus.MB.Core{
    public enum MB2_PackingAlgorithmEnum
    {
        /// <summary>
        /// Which packer builds texture atlases.
        /// </summary>
        UnitysPackTextures, MeshBakerTexturePacker, MeshBakerTexturePacker_Fast
    }
}
