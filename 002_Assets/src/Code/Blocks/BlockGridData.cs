/*
 * Keeps a sparse grid that maps integer points to Block objects and reports each addition or
 * removal as a BlockGridChange on an observable stream. addBlockToGrid refuses occupied points;
 * otherwise it places the block in world space and sets its sorting order before announcing it.
 * Static helpers convert between grid points and world coordinates using 5 by 5 cells. The value
 * structs pair a point with its block and describe a rectangle spanned by the extreme coordinates
 * of a block list.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using Logger = com.beltelor.TLPLib.Logger;

namespace Code.Blocks {
    /// <summary>
    /// Equality and hashing combine the point and the block, so two pairs are equal only when both
    /// parts match.
    /// </summary>
    public struct MinecraftBlockWithPosition : System.IEquatable<MinecraftBlockWithPosition> {
        public readonly Point2D position;
        public readonly Block   block;

        public MinecraftBlockWithPosition(
            Point2D position, Block block
        ) {
            this.position = position;
            this.block    = block;
        }

        public override string ToString() => $"{nameof(MinecraftBlockWithPosition)}(position: {position}, block: {block})";

        #region Equality members

        public override int GetHashCode() {
            unchecked {
                // The point's hash is multiplied before the XOR, and unchecked lets the product
                // wrap on overflow instead of throwing.
                return (position.GetHashCode() * 397) ^ (block == null ? 0 : block.GetHashCode());
            }
        }

        public bool Equals(MinecraftBlockWithPosition other) => position.Equals(other.position) && block.Equals(other.block);

        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            return obj is MinecraftBlockWithPosition && Equals((MinecraftBlockWithPosition) obj);
        }

        public static bool operator ==(MinecraftBlockWithPosition left, MinecraftBlockWithPosition right) => left.Equals(right);

        public static bool operator !=(MinecraftBlockWithPosition left, MinecraftBlockWithPosition right) => !left.Equals(right);

        #endregion
    }

    public struct MinecraftPlayZone : System.IEquatable<MinecraftPlayZone> {
        public readonly Point2D bottomLeftCorner;
        public readonly Point2D topRightCorner;

        /// <summary>
        /// The comparisons are strict, so border rows and columns are outside. For corners (0,0)
        /// and (4,4), points (1,1) through (3,3) are inside, while (0,2) and (4,2) are not.
        /// </summary>
        public bool insideZone(Point2D pos) =>
            pos.x > bottomLeftCorner.x &&
            pos.x < topRightCorner.x &&
            pos.y > bottomLeftCorner.y &&
            pos.y < topRightCorner.y;

        /// <summary>
        /// One pass tracks the smallest and largest x and y: blocks at (2,1), (5,3) and (0,4) give
        /// the corners (0,1) and (5,4), so by insideZone those outermost blocks lie on the border.
        /// An empty list keeps the sentinel values, giving a zone for which insideZone is false
        /// everywhere.
        /// </summary>
        public static MinecraftPlayZone createZone(ImmutableList<MinecraftBlockWithPosition> blocks) {
            var minX = int.MaxValue;
            var minY = int.MaxValue;
            var maxX = int.MinValue;
            var maxY = int.MinValue;

            foreach(var block in blocks) {
                if (block.position.x < minX) {
                    minX = block.position.x;
                }
                if (block.position.y < minY) {
                    minY = block.position.y;
                }
                if (block.position.x > maxX) {
                    maxX = block.position.x;
                }
                if (block.position.y > maxY) {
                    maxY = block.position.y;
                }
            }

            return new MinecraftPlayZone(
                new Point2D(
                    minX,
                    minY
                ),
                new Point2D(
                    maxX,
                    maxY
                )
            );
        }

        public MinecraftPlayZone(Point2D bottomLeftCorner, Point2D topRightCorner) {
            this.bottomLeftCorner = bottomLeftCorner;
            this.topRightCorner   = topRightCorner;
        }

        public override string ToString() => $"{nameof(MinecraftPlayZone)}(bottomLeftCorner: {bottomLeftCorner}, topRightCorner: {topRightCorner})";

        #region Equality members

        public override int GetHashCode() {
            unchecked {
                return (bottomLeftCorner.GetHashCode() * 397) ^ topRightCorner.GetHashCode();
            }
        }

        public bool Equals(MinecraftPlayZone other) => bottomLeftCorner.Equals(other.bottomLeftCorner) && topRightCorner.Equals(other.topRightCorner);

        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            return obj is MinecraftPlayZone && Equals((MinecraftPlayZone) obj);
        }

        public static bool operator ==(MinecraftPlayZone left, MinecraftPlayZone right) => left.Equals(right);

        public static bool operator !=(MinecraftPlayZone left, MinecraftPlayZone right) => !left.Equals(right);

        #endregion
    }

    public class BlockGridData {
        /// <summary>
        /// These repeat the sizes held in blockDimensions, and the conversions below read
        /// blockDimensions.
        /// </summary>
        public const float BLOCK_WIDTH = 5f;
        public const float BLOCK_HEIGHT = 5f;

        public static readonly Vector2 blockDimensions = new Vector2(5f, 5f);

        /// <summary>
        /// Holds at most one block per point, and addBlockToGrid is the only method here that
        /// inserts.
        /// </summary>
        private readonly Dictionary<Point2D, Block>                       _blocks      = new Dictionary<Point2D, Block>();
        /// <summary>
        /// Exposed only as the read-only blockChanges, so only this class pushes changes.
        /// </summary>
        private readonly Subject<BlockGridChange>                         _blockChanges = new Subject<BlockGridChange>();
        /// <summary>
        /// Builds a fresh pair for each dictionary entry every time it is enumerated.
        /// </summary>
        public           IEnumerable<MinecraftBlockWithPosition> blocksWithPosition => _blocks.Select(block => new MinecraftBlockWithPosition(block.Key, block.Value));
        public           IEnumerable<Block>                blocks             => _blocks.Values;
        public           IObservable<BlockGridChange>      blockChanges => _blockChanges;

        /// <summary>
        /// Describes one grid mutation: the point and whether a block was added there or removed.
        /// </summary>
        public struct BlockGridChange : System.IEquatable<BlockGridChange> {
            public readonly Point2D point;
            public readonly BlockGridChangeType changeType;

            public BlockGridChange(Point2D point, BlockGridChangeType changeType) {
                this.point = point;
                this.changeType = changeType;
            }

            public override string ToString() => $"{nameof(BlockGridChange)}(point: {point}, changeType: {changeType})";

            #region Equality members

            public override int GetHashCode() {
                unchecked {
                    // The leading (0 * 397) term is zero, so the result is the point's hash times
                    // 397, XORed with the change type's byte value.
                    return ((0 * 397) ^ point.GetHashCode())*397 ^ (byte)changeType;
                }
            }

            public bool Equals(BlockGridChange other) => point.Equals(other.point) && changeType == other.changeType;

            public override bool Equals(object obj) {
                if (ReferenceEquals(null, obj)) return false;
                return obj is BlockGridChange && Equals((BlockGridChange) obj);
            }

            public static bool operator ==(BlockGridChange left, BlockGridChange right) => left.Equals(right);

            public static bool operator !=(BlockGridChange left, BlockGridChange right) => !left.Equals(right);

            #endregion
        }

        public enum BlockGridChangeType : byte { Added, Removed }

        /// <summary>
        /// Yields an empty Option instead of throwing when no block is at the point.
        /// </summary>
        public Option<Block> getBlock(Point2D point) => _blocks.get(point);

        /// <summary>
        /// The result of Remove is not checked, so a Removed change is pushed even when the point
        /// held no block.
        /// </summary>
        public void removeBlock(Point2D point) {
            _blocks.Remove(point);
            _blockChanges.push(new BlockGridChange(point, BlockGridChangeType.Removed));
        }

        /// <summary>
        /// Gives each block a random key from the generator and sorts by it, producing a shuffled
        /// order. The advanced generator is written back so the next caller continues the sequence.
        /// OrderBy is stable, so blocks that draw equal keys keep dictionary order, and sorting
        /// happens only when the result is enumerated.
        /// </summary>
        public IOrderedEnumerable<KeyValuePair<Point2D, Block>> rngBlocks(ref Rng rng) {
            // A ref parameter cannot be captured by a lambda, so the generator is copied into a
            // local and copied back afterwards.
            var localRng = rng;
            // The keys are drawn from localRng up front, so the generator advances before it is
            // written back.
            var keys = _blocks.ToDictionary(x => x.Key, x => localRng.nextInt(ref localRng));
            var ordered = _blocks.OrderBy(x => keys[x.Key]);
            rng = localRng;
            return ordered;
        }

        public bool isPositionTaken(Point2D point) => _blocks.ContainsKey(point);

        /// <summary>
        /// Scales grid coordinates by the 5 by 5 cell, so point (3,-2) maps to world (15,-10).
        /// </summary>
        public static Vector2 gridToWorldPos(Point2D point) => new Vector2(point.x * blockDimensions.x, point.y * blockDimensions.y);

        /// <summary>
        /// Reverses gridToWorldPos by rounding to the nearest cell: world (12.4, 7.6) divides to
        /// (2.48, 1.52) and becomes (2, 2). Mathf.RoundToInt sends halves to the even integer, so
        /// 12.5 gives 2 and 17.5 gives 4.
        /// </summary>
        public static Point2D worldToGridPos(Vector2 vector) => new Point2D(
            Mathf.RoundToInt(vector.x / blockDimensions.x),
            Mathf.RoundToInt(vector.y / blockDimensions.y)
        );

        /// <summary>
        /// An occupied point returns false and leaves both grid and block untouched. Otherwise the
        /// block is stored, snapped to its cell and given a sort order from the point, and only
        /// then is Added pushed, so subscribers find it already in place.
        /// </summary>
        public bool addBlockToGrid(Point2D point, Block block) {
            if (!isPositionTaken(point)) {
                _blocks[point] = block;
                block.transform.position = gridToWorldPos(point);
                block.setOrderInLayer(point);
                _blockChanges.push(new BlockGridChange(point, BlockGridChangeType.Added));
                return true;
            }
            return false;
        }
    }
}
