/*
 * Plants decoration objects in rings around the park's cell rectangle and rebuilds them whenever
 * that rectangle changes. Update compares the park data against the last planted rectangle and, on
 * a mismatch, starts a recreate coroutine. Each recreate resets the seeded Randomizer so the same
 * layout comes back, bumps a counter that stops any older run, and hands off to RecreateVisuals.
 * That method first moves every placed object into per-brush pools, then walks the rings outward
 * and reuses a pooled object of the chosen brush or builds a new one through the object factory.
 */
namespace GalsaNia.Quatatia.Modules.Scatter
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using GalsaNia.Core.Game;
    using GalsaNia.Core.Service;
    using GalsaNia.Scripts.Rendering;
    using GalsaNia.Quatatia.Park;
    using GalsaNia.Quatatia.ValueObjects;

    using UnityEngine;
    using Random = System.Random;

    internal class ScatterRenderComponent : EntityRenderComponent, IVisualElementFactory
    {
        private const string ResourcePack = "galsania.resources.images.park.statics.scatter";

        /// <summary>
        /// Number of rings planted outside the rectangle, and the length of every per-depth
        /// probability table in Randomizer.
        /// </summary>
        private const int BorderSize = 20;

        /// <summary>
        /// Rows cut from the end of each side column on the Y + Height side, where no row is
        /// planted at all.
        /// </summary>
        private const int EntranceBorder = 5;

        /// <summary>
        /// Number of newly built objects after which RecreateVisuals waits a frame; reused objects
        /// do not count toward it.
        /// </summary>
        private const int PlaceAtOnce = 100;

        private GameComponentRepository _gameComponentRepo;

        private IInstanceManager _instanceManager;

        private int _newGameObjects;

        private ObjectComponentFactory _objectFactory;

        /// <summary>
        /// Serves as a cancellation token: each recreate takes the incremented value, and a running
        /// loop stops once the field no longer matches its own copy.
        /// </summary>
        private int _recreateCount;

        /// <summary>
        /// Starts empty so that the first Update with park data that differs from it triggers a
        /// rebuild.
        /// </summary>
        private Rectangle2D _rectanglePlanted = new Rectangle2D(0, 0, 0, 0);

        private readonly Randomizer _randomizer = new Randomizer();

        /// <summary>
        /// Pools of deactivated objects keyed by brush name, filled by StoreChildren and drained by
        /// AttachScatterObject.
        /// </summary>
        private readonly Dictionary<string, List<GameObject>> _unusedGameObjectsByBrush = new Dictionary<string, List<GameObject>>();

        private readonly Dictionary<string, List<GameObject>> _usedGameObjectsByBrush = new Dictionary<string, List<GameObject>>();

        private IInstanceManager InstanceManager { get { return this._instanceManager ?? (this._instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>()); } }

        /// <summary>
        /// Callback used by the object factory: the sprite object sits under an extra "rotation"
        /// child of the target, and sprites are only applied for image, movieclip and colored
        /// element types.
        /// </summary>
        public void CreateVisualElement(GameObject gameObject, string resourcePack, bool flipped, VisualElementDefinition element, string spriteName)
        {
            var source = new GameObject(spriteName);
            source.isStatic = true;
            var rotation = new GameObject("rotation");
            rotation.transform.parent = gameObject.transform;
            rotation.transform.localPosition = Vector3.zero;
            rotation.transform.localEulerAngles = Vector3.zero;
            rotation.transform.localScale = Vector3.one;
            source.transform.parent = rotation.transform;
            var comp = source.AddComponent<VisualElementComponent>();
            comp.Flipped = flipped;
            comp.VisualElement = element;
            comp.Refresh();
            if (Application.isEditor)
            {
                var editor = source.AddComponent<VisualElementEditorComponent>();
                editor.Subject = element;
            }

            if (element.type == "image" || element.type == "movieclip" || element.type == "colored")
            {
                this.TryToApplySprites(source, spriteName, resourcePack, element.color);
            }
        }

        protected override void Init()
        {
            base.Init();
            this._layerName = "Scatter";
            this._gameComponentRepo = ServiceLocator.Instance.GetService<GameComponentRepository>();
            this._objectFactory = new ObjectComponentFactory(this);

            // Plants around a fixed 50,50,50,50 rectangle before park data is read; Update
            // replaces it once the park's cells differ.
            this.StartCoroutine(this.StartRecreate(new Rectangle2D(50, 50, 50, 50)).GetEnumerator());
        }

        public void Update()
        {
            // No park loaded yet, so there is nothing to compare or plant against.
            if (this.InstanceManager.Current.ParkManager.ParkData == null)
            {
                return;
            }

            if (this.IsInvalid())
            {
                this.StartCoroutine(this.StartRecreate());
            }
        }

        private IEnumerator StartRecreate()
        {
            Rectangle2D rectangle = new Rectangle2D(
                this.InstanceManager.Current.ParkManager.ParkData.cell_x,
                this.InstanceManager.Current.ParkManager.ParkData.cell_y,
                this.InstanceManager.Current.ParkManager.ParkData.cell_width,
                this.InstanceManager.Current.ParkManager.ParkData.cell_height);
            // Cast turns the untyped sequence into one StartCoroutine accepts as an IEnumerator.
            return this.StartRecreate(rectangle).Cast<object>().GetEnumerator();
        }

        private IEnumerable StartRecreate(Rectangle2D rectangle)
        {
            // Reseeding makes every rebuild draw the same random sequence, so an unchanged
            // rectangle gives the same scatter.
            this._randomizer.Reset();
            this._rectanglePlanted = rectangle;
            yield return new WaitForEndOfFrame();
            // Incrementing before the call both hands this run its token and makes any earlier run
            // exit at its next cell.
            var sub = this.RecreateVisuals(this._recreateCount += 1, rectangle);
            while (sub.MoveNext())
            {
                yield return sub.Current;
            }

            yield return null;
        }

        private bool IsInvalid()
        {
            VOPark playField = this.InstanceManager.Current.ParkManager.ParkData;
            // True when any of position or size differs; the rectangle is stored at the start of a
            // recreate, so this check does not fire again while that run is still working.
            return playField.cell_x != this._rectanglePlanted.X || playField.cell_y != this._rectanglePlanted.Y || this._rectanglePlanted.Width != playField.cell_width || !(this._rectanglePlanted.Height == playField.cell_height);
        }

        private IEnumerator RecreateVisuals(int count, Rectangle2D rectangle)
        {
            // Every object from the last run is deactivated and pooled first; objects that are not
            // used again stay hidden.
            this.StoreChildren();
            yield return null;

            this._newGameObjects = 0;

            var placed = 0;
            for (var n = 0; n < BorderSize; n++)
            {
                foreach (var each in this.IterateCells(n, rectangle))
                {
                    if (this._recreateCount != count)
                    {
                        yield break;
                    }

                    // Returns -1 when the random draw lands above the depth's total probability,
                    // which leaves this cell empty.
                    var thicknessLevel = this._randomizer.ScatterThicknessToPlant(n);
                    if (thicknessLevel < 0)
                    {
                        continue;
                    }

                    var brush = this._randomizer.GetBrush(thicknessLevel);
                    // Holds the whole loop until the brush's definition is in the repository,
                    // because building or reusing an object needs it.
                    while (!this._gameComponentRepo.Contains(brush))
                    {
                        yield return new WaitForEndOfFrame();
                    }

                    if (this.AttachScatterObject(brush, each))
                    {
                        placed++;
                    }

                    if (placed != PlaceAtOnce)
                    {
                        continue;
                    }

                    yield return new WaitForEndOfFrame();
                    placed = 0;
                }
            }
        }

        private void StoreChildren()
        {
            foreach (var each in this._usedGameObjectsByBrush.Keys)
            {
                if (!this._unusedGameObjectsByBrush.ContainsKey(each))
                {
                    this._unusedGameObjectsByBrush.Add(each, new List<GameObject>());
                }

                // There is no increment because RemoveAt(0) shifts the list; the loop ends when
                // the list is empty.
                for (var i = 0; i < this._usedGameObjectsByBrush[each].Count;)
                {
                    var child = this._usedGameObjectsByBrush[each][i];
                    child.SetActive(false);
                    this._unusedGameObjectsByBrush[each].Add(child);
                    this._usedGameObjectsByBrush[each].RemoveAt(i);
                }
            }
        }

        private bool AttachScatterObject(string brush, Cell cell)
        {
            GameObject child;
            bool isCreated;
            // A brand new object is built only when this brush has no pooled object left.
            if (!this._unusedGameObjectsByBrush.ContainsKey(brush) || this._unusedGameObjectsByBrush[brush].Count == 0)
            {
                var componentDefinition = this._gameComponentRepo.GetEntry(brush);
                var componentRef = new GameObjectComponentRef { id = "scatter", compref = brush, resourcePack = ResourcePack, skin = brush, type = "object" };
                child = this._objectFactory.BuildObject(this.gameObject, false, componentDefinition, componentRef, cell);
                isCreated = true;
                this._newGameObjects++;
            }
            else
            {
                child = this._unusedGameObjectsByBrush[brush][0];
                this._unusedGameObjectsByBrush[brush].RemoveAt(0);
                child.SetActive(true);
                // Cell Y maps to negative local Z, matching how the rest of the scene lays out
                // cells.
                child.transform.localPosition = new Vector3(cell.X, 0, -cell.Y);
                isCreated = false;
            }

            if (!this._usedGameObjectsByBrush.ContainsKey(brush))
            {
                this._usedGameObjectsByBrush.Add(brush, new List<GameObject>());
            }

            this._usedGameObjectsByBrush[brush].Add(child);
            // True only for a new object, which is what the PlaceAtOnce batching counts.
            return isCreated;
        }

        /// <summary>
        /// Yields one ring per depth: a left and right column plus one row along the Y side. For
        /// X=50, Y=50, W=50, H=50 and depth 0 this gives columns x=49 and x=100 for y 49 to 94,
        /// then the row y=49 for x 50 to 99, so the corners come only from the columns and no cell
        /// repeats.
        /// </summary>
        private IEnumerable<Cell> IterateCells(int depth, Rectangle2D rectangle)
        {
            for (var y = rectangle.Y - depth - 1; y < rectangle.Height + rectangle.Y - EntranceBorder; y++)
            {
                yield return Cell.GetCell(rectangle.X - (depth + 1), y);
                yield return Cell.GetCell(rectangle.X + rectangle.Width + depth, y);
            }

            for (var x = rectangle.X - depth; x < rectangle.Width + rectangle.X + depth; x++)
            {
                yield return Cell.GetCell(x, rectangle.Y - (depth + 1));
            }
        }

        protected override void OnParkSwitched(ParkSwitchedMessage obj)
        {
        }

        private class Randomizer
        {
            /// <summary>
            /// One brush group per thickness level: small ground items, branches, then trees and
            /// bushes.
            /// </summary>
            private readonly string[][] _brushes = new[]
                {
                    new[]
                        {
                            "mushroom_1", "mushroom_2", "mushroom_3", "mushroom_4", "mushroom_5", "mushroom_6", "stone_1",
                            "stone_2", "stone_3", "stone_4", "stone_5", "stone_6", "stone_7", "stone_8", "stone_9",
                            "flower_1", "flower_2", "flower_3", "flower_4", "flower_5", "gras_1", "gras_2", "gras_3",
                            "gras_4"
                        },
                    new[] { "branch_1", "branch_2", "branch_3", "branch_4", "branch_5", "branch_6" },
                    new[] { "tree_1", "tree_2", "tree_3", "tree_4", "tree_5", "bush_1", "bush_2" }
                };

            /// <summary>
            /// First row is positions across the ring depth from 0 to 1, second row the total
            /// planting chance there, so it rises from 0.3 at the inner ring to 0.9 at the
            /// outermost.
            /// </summary>
            private readonly float[][] _overallThicknessLevels = new[] { new[] { .0f, .5f, 1 }, new[] { .3f, .6f, .9f } };

            /// <summary>
            /// First row holds the positions and each further row the relative weight of one
            /// thickness level at those positions.
            /// </summary>
            private readonly float[][] _thicknesslevels = new[]
                {
                    new[] { .0f, .2f, .4f, .6f, .8f, 1 },
                    new[] { 1f, 1f, .6f, .2f, .0f, .0f },
                    new[] { .0f, .2f, .3f, .2f, .1f, .0f },
                    new[] { .0f, .1f, .2f, .3f, .6f, 1 }
                };

            private float[][] _finalThicknessLevels;

            /// <summary>
            /// Fixed seed so layouts are repeatable.
            /// </summary>
            private Random _random = new Random(19);

            /// <summary>
            /// The order matters: sample the weights per depth, scale them to sum to 1, then scale
            /// by the overall chance.
            /// </summary>
            public Randomizer()
            {
                this.CalculateSumThicknessLevels();
                this.NormalizeThicknessLevels();
                this.ApplyOverallThicknessLevels();
            }

            public void Reset()
            {
                this._random = new Random(19);
            }

            private void ApplyOverallThicknessLevels()
            {
                for (var i = 0; i < BorderSize; i++)
                {
                    // Depth i maps to i / 19, so the first ring reads position 0 and the last
                    // reads 1.
                    var p = this.GetGradientLevel(this._overallThicknessLevels[0], this._overallThicknessLevels[1], i / (BorderSize - 1f));
                    foreach (var x in this._finalThicknessLevels)
                    {
                        x[i] *= p;
                    }
                }
            }

            private void NormalizeThicknessLevels()
            {
                for (var i = 0; i < BorderSize; i++)
                {
                    float sum = 0;
                    foreach (var x in this._finalThicknessLevels)
                    {
                        sum += x[i];
                    }

                    foreach (var x in this._finalThicknessLevels)
                    {
                        x[i] /= sum;
                    }
                }
            }

            private void CalculateSumThicknessLevels()
            {
                // Row 0 of the source table is the positions, so there is one result row fewer
                // than source rows.
                this._finalThicknessLevels = new float[this._thicknesslevels.Length - 1][];

                for (var i = 0; i < this._finalThicknessLevels.Length; i++)
                {
                    this._finalThicknessLevels[i] = this.CalculateSumThicknessLevels(i);
                }
            }

            /// <summary>
            /// Example at depth 0: weights 1, 0, 0 normalize to 1, 0, 0 and the overall step makes
            /// 0.3, 0, 0, a 30% chance of a small item; at depth 19 only trees remain, at 0.9.
            /// </summary>
            private float[] CalculateSumThicknessLevels(int level)
            {
                var array = new float[BorderSize];

                for (var i = 0; i < BorderSize; i++)
                {
                    array[i] = this.GetGradientLevel(this._thicknesslevels[0], this._thicknesslevels[level + 1], i / (BorderSize - 1f));
                }

                return array;
            }

            /// <summary>
            /// Linear interpolation over sorted positions, clamping to the first or last value
            /// outside them. For the position 0.5 with positions 0, 0.2, 0.4, 0.6, 0.8, 1 the
            /// search stops at u=2, both weights are 0.5, and the level 0 values 0.6 and 0.2 give
            /// 0.4.
            /// </summary>
            private float GetGradientLevel(float[] ords, float[] values, float ord)
            {
                var higher = true;
                var lower = true;
                foreach (var o in ords)
                {
                    higher &= o >= ord;
                    lower &= o <= ord;
                }

                if (lower)
                {
                    return values[values.Length - 1];
                }

                if (higher)
                {
                    return values[0];
                }

                int u;
                // Advances until the next position reaches ord, so ord lies between ords[u] and
                // ords[u + 1].
                for (u = 0; ords[u] < ord && ords[u + 1] < ord; u++)
                {
                }

                // The weight of values[u] falls from 1 to 0 as ord moves from ords[u] to ords[u +
                // 1].
                var relativePosition = 1f - (ord - ords[u]) / (ords[u + 1] - ords[u]);
                var relativePosition2 = 1 - relativePosition;

                return values[u] * relativePosition + values[u + 1] * relativePosition2;
            }

            /// <summary>
            /// Walks the cumulative chances of the levels at this depth and returns the first whose
            /// running sum passes the draw.
            /// </summary>
            public int ScatterThicknessToPlant(int depth)
            {
                var v = this._random.NextDouble();
                double baseValue = 0;

                for (var i = 0; i < this._finalThicknessLevels.Length; i++)
                {
                    baseValue += this._finalThicknessLevels[i][depth];

                    if (baseValue > v)
                    {
                        return i;
                    }
                }

                return -1;
            }

            public string GetBrush(int depth)
            {
                // The depth argument here is the thickness level from ScatterThicknessToPlant, and
                // it picks a group in _brushes.
                return this._brushes[depth][this._random.Next(this._brushes[depth].Length)];
            }
        }
    }
}
