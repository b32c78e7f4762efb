/*
 * Editor aid for laying out blocks: an inspector button checks that no two Block objects in the
 * scene round to the same cell and logs an error for each clash. The gizmo draws a columnCount by
 * rowCount grid of 5-unit cells, optionally centred.
 */
using AdvancedInspector;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Logger;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks {
    public class BlockGridHelper : MonoBehaviour, IMB_OnDrawGizmos {
        [SerializeField] private bool centerGrid = true;

        [SerializeField] private int columnCount;
        [SerializeField] private int rowCount;

        [Inspect, UsedImplicitly]
        public void validateGrid() {
            // A throwaway grid used only to find clashes, but addBlockToGrid also snaps each
            // accepted block's transform to its cell and sets its order in layer, so validating
            // moves blocks in the scene.
            var grid = new BlockGridData();
            
            foreach(var block in FindObjectsOfType<Block>()) {
                var pos = block.transform.position;
                var gridPos = BlockGridData.worldToGridPos(pos);
                if (!grid.addBlockToGrid(gridPos, block)) {
                    Log.d.error($"A block is already slotted in [slot:{gridPos} position:{pos}]", block);
                }
            }
        }

        public void OnDrawGizmos() {
            var rows = rowCount;
            var columns = columnCount;
            const float height = 5f;
            const float width = 5f;

            var rowDetail = rows * height;
            var columnDetail = columns * width;

            // this will center your gizmos grid on the GameObject's pivot point.
            var halfBlockDimensions = new Vector2(width / 2, height / 2);
            // Integer division runs before the float cast, so odd counts round down: 5 columns
            // give 2 × 5 = 10 units.
            var halfDimensions = new Vector2(
                Mathf.RoundToInt((float) (columns / 2)) * width,
                Mathf.RoundToInt((float) (rows / 2)) * height
            );
            // The extra half cell puts the lines on cell borders, since grid positions mark cell
            // centres.
            var offSet = centerGrid ? halfDimensions + halfBlockDimensions : halfBlockDimensions;

            for(var i = 0; i <= columns; i++) {
                var columnWidth = i * width;
                Gizmos.DrawLine(
                    new Vector2(columnWidth, 0        ) - offSet,
                    new Vector2(columnWidth, rowDetail) - offSet
                );
            }

            for(var k = 0; k <= rows; k++) {
                var rowHeight = k * height;
                Gizmos.DrawLine(
                    new Vector2(0,            rowHeight) - offSet,
                    new Vector2(columnDetail, rowHeight) - offSet
                );
            }
        }
    }
}
