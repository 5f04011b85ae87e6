/*
 * Represents one board cell that stores its cell index and owning player and shows its highlight
 * mode by tinting its own material. MapView creates and initializes each cell and then sets
 * highlightMode. Dispose destroys the material.
 */
using ClientFramework;
using UnityEngine;

namespace GameVis.Duel
{
    /// <summary>
    /// Клетка для хода
    /// </summary>
    public class CellView : PumpBehaviour
    {
        public int cellId;
        public int playerId;

        private Material _rendererMaterial;

        private CellHighlightMode __highlightMode;

        public CellHighlightMode highlightMode
        {
            get { return __highlightMode; }
            set
            {
                // An unchanged mode returns early. The colour is looked up in VisUtils.cellColors
                // by mode, so Initialize must have stored the material before the first change.
                if (__highlightMode == value) return;
                __highlightMode = value;
                _rendererMaterial.color = VisUtils.cellColors[__highlightMode];
            }
        }

        public void Initialize(int cellId, int playerId)
        {
            this.cellId = cellId;
            this.playerId = playerId;

            if (!Initialize()) return;
        }

        protected override bool Initialize()
        {
            if (!base.Initialize()) return false;

            var meshRenderer = gameObject.GetComponent<MeshRenderer>();
            // Reading .material gives this renderer its own material instance, so tinting one cell
            // leaves the others unchanged.
            _rendererMaterial = meshRenderer.material;

            return true;
        }

        public override void Dispose()
        {
            if (isDisposed) return;

            Destroy(_rendererMaterial);
            _rendererMaterial = null;

            base.Dispose();
        }
    }
}
