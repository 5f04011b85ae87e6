/*
 * Unity component that acts as one cell of a hex grid built by HexMap. A cell is free while unitId
 * is 0. Its neighbour list stays null until Initialize runs, which HexMap calls only after every
 * cell exists. Each frame it moves its screen-space label over its world position.
 */
using System.Collections.Generic;
using System.Linq;
using Framework.GameCore.Data;
using Framework.GameCore.HexLib;
using UnityEngine;
using GameVis.Heroes;

namespace HexTest
{
    public class HexCell : MonoBehaviour, IHexCell
    {
        public HexCellUI ui { get; set; }

        public int x { get; set; }

        public int z { get; set; }

        public int unitId { get; set; }

        public bool isFree { get { return unitId == 0;}}

        public List<IHexCell> allNeighbours { get; private set; }

        /// <summary>
        /// Skips null entries and occupied cells.
        /// </summary>
        public IEnumerable<IHexCell> passableNeighbours {get { return allNeighbours.Where(o => o != null && o.isFree); }}

        public CellPoint GetCellPoint()
        {
            return new CellPoint(x, z);
        }

        public void Initialize(HexMap map)
        {
            allNeighbours = HexUtils.FindCellNeighbours(GetCellPoint(), map);
        }

        void Start()
        {
            ui.text.text = GetCellPoint().ToString();
        }

        void Update()
        {
            ui.transform.position = RectTransformUtility.WorldToScreenPoint(Camera.main, transform.position);
        }

        public void SetColor(Color color)
        {
            // Reading material gives this renderer its own material instance, so only this cell's
            // marker changes colour.
            var marker = gameObject.transform.FindChild("Marker").GetComponent<MeshRenderer>();
            marker.material.color = color;
        }
    }

    public class HexCellUI : MonoBehaviour
    {
        public UnityEngine.UI.Text text;
    }
}
