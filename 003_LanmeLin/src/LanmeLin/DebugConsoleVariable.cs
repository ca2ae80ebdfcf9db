/*
 * Holds one debug value that can be edited at runtime, tagged by Type as an int, float, bool,
 * four-component colour or curve, together with the value it started from and the step used to
 * change it. Each SetValues overload sets Type and only the fields that kind uses, and Increment,
 * Decrement, RevertToOriginalValue and GetString branch on Type to pick those fields again. Curve
 * editing works on one key at a time through grCurrentPointEditing, which
 * Validate_GraphEditingPoint clamps before most key access. Colour editing steps one component of
 * vec4VariableValue and clamps it to 0..1, while isInHSVMode decides whether that vector is read
 * as HSVA or RGBA. The curve and colour edits read the static modifier flags on
 * DebugConsoleModeContainer rather than taking them as parameters.
 */
using System;
using Microsoft.Xna.Framework;

namespace LanmeLin
{
    /// <summary>
    /// One instance per named variable; only the fields matching Type are meaningful, and the rest
    /// keep whatever ClearAll or an earlier SetValues left in them.
    /// </summary>
    public class DebugConsoleVariable
    {
        public string Name;
        /// <summary>
        /// Selects which group of fields below is live; ClearAll starts it as Int.
        /// </summary>
        public DebugConsoleVariableType Type;

        // Numeric Variables
        public Int32 IntVariableValue;
        /// <summary>
        /// Restored by RevertToOriginalValue for both Int and Bool variables, since bools are
        /// stored in the int fields.
        /// </summary>
        public Int32 IntVariableInitialValue;
        /// <summary>
        /// Base step for Increment and Decrement, scaled by the modifier keys in
        /// ModifyIncrementDecrement.
        /// </summary>
        public Int32 IntIncrementDecrementAmount;

        public Single FloatVariableValue;
        public Single FloatVariableInitialValue;
        public Single FloatIncrementDecrementAmount;

        public Vector4 vec4VariableValue;
        public Vector4 vec4VariableInitialValue;
        public Vector4 vec4IncrementDecrementAmount;
        /// <summary>
        /// Which component (0 to 3, meaning X to W) the colour step methods change;
        /// Vec4Validate_Vec4CurrentComponentEditing keeps it in that range.
        /// </summary>
        public int vec4CurrentComponentEditing;
        /// <summary>
        /// When true, vec4VariableValue holds hue, saturation, value and alpha, each in 0..1, and
        /// is converted to RGB whenever a colour is read out.
        /// </summary>
        public bool isInHSVMode;

        // For Graph Editing

        public Curve curveVariable;             // This is the actual Curve variable
        public Curve curveVariableInitialValue; // This is keeping a copy of the original values of the curve intitial values as teh GraphEditing debug console can change things as it needs along the way.

        public bool grHaveAddedGraphPoints;
        /// <summary>
        /// grMinX..grMaxX and grMinY..grMaxY give the display window that GetGraphPoint_0to1 maps
        /// into 0..1; if a min equals its max, that division is by zero.
        /// </summary>
        public float grMinX;    // 0
        public float grMaxX;    // 1
        public float grMinY;    // -1
        public float grMaxY;    // 1

        /// <summary>
        /// Also sets how far past the last key GraphPoint_Add places a new key (four of these
        /// steps).
        /// </summary>
        public float grAmountToMovePointsX; // How much points move in each axis
        public float grAmountToMovePointsY;

        /// <summary>
        /// Index into curveVariable.Keys of the key being edited; it can be pushed out of range by
        /// the move methods and is clamped back on the next validation.
        /// </summary>
        public int grCurrentPointEditing;

        public DebugConsoleVariable()
        {
            // Puts every field in a known default state before any SetValues call.
            ClearAll();
        }

        // A full fat reset
        private void ClearAll()
        {
            Name = null;
            Type = DebugConsoleVariableType.Int;
            IntVariableValue = 0;
            IntVariableInitialValue = 0;
            IntIncrementDecrementAmount = 0;
            FloatVariableValue = 0f;
            FloatVariableInitialValue = 0f;
            FloatIncrementDecrementAmount = 0f;

            vec4VariableValue = new Vector4();
            vec4VariableInitialValue = new Vector4();
            vec4IncrementDecrementAmount = new Vector4();
            vec4CurrentComponentEditing = 0;
            // Colours start in HSV mode, so a vector passed to the colour SetValues overload is
            // read as HSVA unless the mode is toggled afterwards.
            isInHSVMode = true;

            // For Graph Editing
            curveVariable = new Curve();
            curveVariableInitialValue = new Curve();

            grHaveAddedGraphPoints = false;
            grMinX = 0.0f;
            grMaxX = 1.0f;
            grMinY = -1.0f;
            grMaxY = 1.0f;
            // Default X and Y step of 0.01 for moving curve keys.
            grAmountToMovePointsX = 0.01f;
            grAmountToMovePointsY = 0.01f;

            grCurrentPointEditing = 0;

        }

        /// <summary>
        /// Value is the current number and DefaultValue is what RevertToOriginalValue goes back to;
        /// the two may differ.
        /// </summary>
        public void SetValues(string name, Int32 Value, Int32 DefaultValue, Int32 IncrementDecrementAmount)
        {
            Name = name;
            Type = DebugConsoleVariableType.Int;
            IntVariableValue = Value;
            IntVariableInitialValue = DefaultValue;
            IntIncrementDecrementAmount = IncrementDecrementAmount;

        }

        public void SetValues(string name, Single Value, Single DefaultValue, Single IncrementDecrementAmount)
        {
            Name = name;
            Type = DebugConsoleVariableType.Float;
            FloatVariableValue = Value;
            FloatVariableInitialValue = DefaultValue;
            FloatIncrementDecrementAmount = IncrementDecrementAmount;

        }

        /// <summary>
        /// Bools live in the int fields as 1 or 0; Increment and Decrement flip them, and GetString
        /// returns an empty string for them.
        /// </summary>
        public void SetValues(string name, Boolean Value, Boolean DefaultValue)
        {
            Name = name;
            Type = DebugConsoleVariableType.Bool;

            // Use the ints to store the values - and presume that booleans are all they need to render themselves.
            IntVariableValue = Value == true ? 1 : 0;
            IntVariableInitialValue = DefaultValue == true ? 1 : 0;
            IntIncrementDecrementAmount = 0;

        }

        // Colours can be passed in as RGBA or HSVA - that's what type is for.
        public void SetValues(string name, DebugConsoleVariableType vtype, Vector4 Value, Vector4 DefaultValue, Vector4 IncrementDecrementAmount)
        {
            // Type comes from the caller here; RevertToOriginalValue restores the vector only when
            // Type is Colour_HSV.
            Name = name;
            Type = vtype;

            vec4VariableValue = Value;
            vec4VariableInitialValue = DefaultValue;
            vec4IncrementDecrementAmount = IncrementDecrementAmount;

        }

        // Default graph ranges
        public void SetValues_Graph(string name, params float[] graphPoints)
        {
            // Points are read as x, y pairs; the curve uses Smooth tangents and holds its end
            // values constant before the first key and after the last.
            Name = name;
            Type = DebugConsoleVariableType.Graph;

            Curve_Initialise
                (
                    // Defaults for the curve
                    CurveTangent.Smooth,  // curveType
                    CurveLoopType.Constant,         // preCurveInterpolation
                    CurveLoopType.Constant,         // postCurveInterpolation

                    // Now pass in the points
                    graphPoints
                );

            // This snapshot, taken after the keys and tangents are set, is what
            // RevertToOriginalValue restores the curve from.
            curveVariableInitialValue = CurveHelpers.DuplicateCurve(curveVariable);
            grHaveAddedGraphPoints = true;
        }

        /// <summary>
        /// Each passed key is cloned as it is added, so later edits to curveVariable do not reach
        /// the caller's CurveKey objects.
        /// </summary>
        public void SetValues_Graph(string name, CurveTangent curveType, CurveLoopType preCurveInterpolation, CurveLoopType postCurveInterpolation, params CurveKey[] graphPoints)
        {
            Name = name;
            Type = DebugConsoleVariableType.Graph;

            Curve_Initialise
                (
                    curveType,
                    preCurveInterpolation,
                    postCurveInterpolation,

                    // Now pass in the points
                    graphPoints
                );

            curveVariableInitialValue = CurveHelpers.DuplicateCurve(curveVariable);
            grHaveAddedGraphPoints = true;
        }

        // Custom graph display ranges
        public void SetValues_Graph(string name, float amountToMovePointsX, float amountToMovePointsY, float minX, float maxX, float minY, float maxY)
        {
            // Remember you need to call SetValues_Graph again after you've called this to get the points.

            Name = name;

            // Sets only the name, display window and move steps; Type, the keys and the revert
            // snapshot are left as they were.
            grMinX = minX;
            grMaxX = maxX;
            grMinY = minY;
            grMaxY = maxY;

            grAmountToMovePointsX = amountToMovePointsX;
            grAmountToMovePointsY = amountToMovePointsY;
        }

        // Accessors
        public Vector2 GetCurrentGraphPoint()
        {
            // Clamping first means the read hits an existing key whenever the curve has any; with
            // no keys the result is (0, 0).
            Validate_GraphEditingPoint();
            return GetGraphPoint(grCurrentPointEditing);
        }

        public Vector2 GetGraphPoint(int i)
        {
            Vector2 result = new Vector2();

            int numKeys = curveVariable.Keys.Count;
            // An index at or past the end gives (0, 0) instead of throwing.
            if (i >= numKeys)
            {
                // Return the dummy value
                return result;
            }

            result.X = curveVariable.Keys[i].Position;
            result.Y = curveVariable.Keys[i].Value;
            return result;
        }

        public Vector2 GetGraphPoint_0to1(int i)
        {
            Vector2 result = GetGraphPoint(i);

            // Maps a key into the display window; with the default window X 0..1 and Y -1..1, a
            // key at (0.5, 0) comes out as (0.5, 0.5).
            float w = grMaxX - grMinX;
            float h = grMaxY - grMinY;

            result.X = (result.X - grMinX) / w;
            result.Y = (result.Y - grMinY) / h;
            return result;
        }

        public Vector2 GetGraphPoint_0to1(float t_0_1)
        {
            Vector2 result = new Vector2();

            // Translate from t0to1 to t_X_Y
            float w = grMaxX - grMinX;
            float h = grMaxY - grMinY;

            // Goes the other way: t_0_1 is spread across the X window and the curve is sampled
            // there; with X window 0..2, t_0_1 = 0.25 samples position 0.5, and a curve value of 0
            // with Y window -1..1 gives Y = 0.5.
            float t = (t_0_1 * w) + grMinX;
            float y = this.curveVariable.Evaluate(t);
            result.X = t_0_1;
            result.Y = (y - grMinY) / h;

            return result;
        }

        public void GetCurrentGraphTangents(out float leftTangent, out float rightTangent)
        {
            Validate_GraphEditingPoint();
            GetGraphTangents(grCurrentPointEditing, out leftTangent, out rightTangent);
        }

        /// <summary>
        /// TangentIn is the slope coming into the key and TangentOut the slope leaving it; an index
        /// past the end yields 0 for both.
        /// </summary>
        public void GetGraphTangents(int i, out float leftTangent, out float rightTangent)
        {
            leftTangent = 0f;
            rightTangent = 0f;

            int numKeys = curveVariable.Keys.Count;
            if (i >= numKeys)
            {
                // Return the dummy value
                return;
            }

            leftTangent = curveVariable.Keys[i].TangentIn;
            rightTangent = curveVariable.Keys[i].TangentOut;
        }

        // Curve Related
        public void Curve_Initialise(CurveTangent curveType, CurveLoopType preCurveInterpolation, CurveLoopType postCurveInterpolation, params float[] points)
        {
            // Replaces any existing curve outright rather than adding to it.
            curveVariable = new Curve();

            // Fewer than four floats means fewer than two complete pairs, so two or three floats
            // still fall back to a flat line from (0, 0) to (1, 0).
            if (points.Length <= 3)
            {
                // Provide backups for the curve if the caller gave one or less points.
                points = new float[]
                        {
                            0.0f,0.0f,
                            1.0f,0.0f
                        };
            }

            // Stepping by two while a full pair remains means an odd trailing value is ignored;
            // five floats give two keys.
            for (int i = 0; (i + 1) < points.Length; i += 2)
            {
                Curve_AddNewCurveKey(points[i], points[i + 1]);
            }

            curveVariable.PreLoop = preCurveInterpolation;
            curveVariable.PostLoop = postCurveInterpolation;
            // Tangents are computed after all keys are added because each key's tangent depends on
            // its neighbours.
            curveVariable.ComputeTangents(curveType);
        }

        /// <summary>
        /// No fallback here: an empty array leaves an empty curve, so Graph_NumberOfPoints returns
        /// 0 and the point edits do nothing.
        /// </summary>
        public void Curve_Initialise(CurveTangent curveType, CurveLoopType preCurveInterpolation, CurveLoopType postCurveInterpolation, params CurveKey[] points)
        {
            curveVariable = new Curve();

            for (int i = 0; i < points.Length; i++)
            {
                Curve_AddNewCurveKey(points[i]);
            }

            curveVariable.PreLoop = preCurveInterpolation;
            curveVariable.PostLoop = postCurveInterpolation;
            curveVariable.ComputeTangents(curveType);
        }

        private void Curve_AddNewCurveKey(float x, float y)
        {
            CurveKey ck = new CurveKey(x, y);
            curveVariable.Keys.Add(ck);
        }

        private void Curve_AddNewCurveKey(CurveKey ck)
        {
            CurveKey ck_copy = ck.Clone();
            curveVariable.Keys.Add(ck_copy);
        }

        /// <summary>
        /// Changes only the stored number and leaves Type unchanged, so the value is only used if
        /// Type already matches.
        /// </summary>
        public void SetValue(int Value)
        {
            IntVariableValue = Value;
        }
        public void SetValue(float Value)
        {
            FloatVariableValue = Value;
        }

        /// <summary>
        /// Int and float steps go through the matching ModifyIncrementDecrement overload, bools
        /// flip, and colour and graph types are left unchanged here.
        /// </summary>
        public void Increment(bool isDecreaseModifierDown, bool isIncreaseModifierDown)
        {
            if (Type == DebugConsoleVariableType.Int)
            {
                IntVariableValue += ModifyIncrementDecrement(IntIncrementDecrementAmount, isDecreaseModifierDown, isIncreaseModifierDown);
            }
            else if (Type == DebugConsoleVariableType.Float)
            {
                FloatVariableValue += ModifyIncrementDecrement(FloatIncrementDecrementAmount, isDecreaseModifierDown, isIncreaseModifierDown);
            }
            else if (Type == DebugConsoleVariableType.Bool)
            {
                // Assume you increment or decrement a boolean - it just flips its value.
                if (IntVariableValue == 0)
                {
                    IntVariableValue = 1;
                }
                else
                {
                    IntVariableValue = 0;
                }
            }
        }

        public void Decrement(bool isDecreaseModifierDown, bool isIncreaseModifierDown)
        {
            if (Type == DebugConsoleVariableType.Int)
            {
                IntVariableValue -= ModifyIncrementDecrement(IntIncrementDecrementAmount, isDecreaseModifierDown, isIncreaseModifierDown);
            }
            else if (Type == DebugConsoleVariableType.Float)
            {
                FloatVariableValue -= ModifyIncrementDecrement(FloatIncrementDecrementAmount, isDecreaseModifierDown, isIncreaseModifierDown);
            }
            else if (Type == DebugConsoleVariableType.Bool)
            {
                // Assume you increment or decrement a boolean - it just flips its value.
                if (IntVariableValue == 0)
                {
                    IntVariableValue = 1;
                }
                else
                {
                    IntVariableValue = 0;
                }
            }
        }

        /// <summary>
        /// When both modifiers are held, the increase one wins; a 0.1 step becomes 1.0 with
        /// increase or 0.05 with decrease.
        /// </summary>
        private float ModifyIncrementDecrement(float FloatIncrementDecrementAmount, bool isDecreaseModifierDown, bool isIncreaseModifierDown)
        {
            if (isIncreaseModifierDown == true)
            {
                FloatIncrementDecrementAmount *= 10f;
            }
            else if (isDecreaseModifierDown == true)
            {
                FloatIncrementDecrementAmount *= 0.5f;
            }
            return FloatIncrementDecrementAmount;
        }

        private int ModifyIncrementDecrement(int IntIncrementDecrementAmount, bool isDecreaseModifierDown, bool isIncreaseModifierDown)
        {
            if (isIncreaseModifierDown == true)
            {
                IntIncrementDecrementAmount *= 10;
            }
            else if (isDecreaseModifierDown == true)
            {
                // Halving truncates and is floored at 1, so a step of 3 becomes 1, and a step of 1
                // (halved to 0) becomes 1 again.
                IntIncrementDecrementAmount = (int)((float)IntIncrementDecrementAmount * 0.5f);
                if (IntIncrementDecrementAmount <= 0)
                    IntIncrementDecrementAmount = 1;
            }
            return IntIncrementDecrementAmount;
        }

        /// <summary>
        /// Each type restores its own fields; a graph is rebuilt from the snapshot taken when its
        /// points were set.
        /// </summary>
        public void RevertToOriginalValue()
        {
            if (Type == DebugConsoleVariableType.Int)
            {
                IntVariableValue = IntVariableInitialValue;
            }
            else if (Type == DebugConsoleVariableType.Float)
            {
                FloatVariableValue = FloatVariableInitialValue;
            }
            else if (Type == DebugConsoleVariableType.Bool)
            {
                IntVariableValue = IntVariableInitialValue;
            }
            else if (Type == DebugConsoleVariableType.Colour_HSV)
            {
                vec4VariableValue = vec4VariableInitialValue;
            }
            else if (Type == DebugConsoleVariableType.Graph)
            {
                // The users may have manipulated the curveVariable as they helped debug things at runtime. If you want to revert to the curve intial settings, restore the original curve.
                curveVariable = CurveHelpers.DuplicateCurve(curveVariableInitialValue);
            }
        }

        /// <summary>
        /// Only int and float produce text; every other type returns an empty string.
        /// </summary>
        public string GetString()
        {
            if (Type == DebugConsoleVariableType.Int)
            {
                return IntVariableValue.ToString();
            }
            else if (Type == DebugConsoleVariableType.Float)
            {
                return FloatVariableValue.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        // Graph Editing

        public float EvaluateGraph(float t)
        {
            return curveVariable.Evaluate(t);
        }


        internal void Update()
        {
        }

        internal int Graph_NumberOfPoints()
        {
            // A missing key collection counts as zero points, which makes
            // Validate_GraphEditingPoint report that nothing can be edited.
            if (curveVariable.Keys == null)
            {
                return 0;
            }
            return curveVariable.Keys.Count;
        }

        internal void Graph_MoveToNextPoint()
        {
            // Moving past the last key is undone by the clamp, so the selection stops at the end
            // rather than wrapping.
            grCurrentPointEditing++;
            Validate_GraphEditingPoint();
        }

        internal void Graph_MoveToPrevPoint()
        {
            grCurrentPointEditing--;
            Validate_GraphEditingPoint();
        }

        /// <summary>
        /// Clamps the selected index into the key range and returns false only when there are no
        /// keys, so callers skip key access; with 3 keys an index of 5 becomes 2 and -1 becomes 0.
        /// </summary>
        private bool Validate_GraphEditingPoint()
        {
            int numPts = Graph_NumberOfPoints();
            if (numPts == 0)
            {
                return false; // cant do anything if the curve isn't properl setup
            }
            if (grCurrentPointEditing >= numPts)
            {
                grCurrentPointEditing = numPts - 1; // always have to make sure you can edit that point.
            }

            if (grCurrentPointEditing <= 0)
            {
                grCurrentPointEditing = 0;
            }
            return true;
        }

        internal void GraphPoint_MoveY_Increase()
        {
            // Move in the point in the Y direction
            GraphPoint_MoveY(grAmountToMovePointsY);
        }

        internal void GraphPoint_MoveY_Decrease()
        {
            GraphPoint_MoveY(-grAmountToMovePointsY);
        }

        internal void GraphPoint_MoveY(float my)
        {
            // The decrease modifier is applied before the increase one, so holding both gives ×5;
            // a 0.01 step becomes 0.005, 0.1 or 0.05.
            if (DebugConsoleModeContainer.isDecreaseModifierDown == true)
            {
                my *= 0.5f;
            }
            if (DebugConsoleModeContainer.isIncreaseModifierDown == true)
            {
                my *= 10f;
            }

            if (Validate_GraphEditingPoint())
            {
                // Move in the point in the Y direction
                curveVariable.Keys[grCurrentPointEditing].Value += my;
            }
        }

        internal void GraphPoint_MoveX_Increase()
        {
            // Move in the point in the X direction
            GraphPoint_MoveX(grAmountToMovePointsX);
        }

        internal void GraphPoint_MoveX_Decrease()
        {
            // Move in the point in the X direction
            GraphPoint_MoveX(-grAmountToMovePointsX);
        }

        internal void GraphPoint_MoveX(float my)
        {
            // Same modifier order as the Y move: ×0.5, ×10, or ×5 when both are held.
            if (DebugConsoleModeContainer.isDecreaseModifierDown == true)
            {
                my *= 0.5f;
            }
            if (DebugConsoleModeContainer.isIncreaseModifierDown == true)
            {
                my *= 10f;
            }

            if (Validate_GraphEditingPoint())
            {
                // Move in the point in the X direction
                // Thsi function is annoying as I need the curve to always remain in the right order, so I might need to delete teh old key and recreate a new one, giving teh new one the same preoperties
                CurveKey ck_new = null;
                CurveKey ck_old = curveVariable.Keys[grCurrentPointEditing];
                // CurveKey.Position has no setter, so a new key is built with the moved position
                // and the old value, tangents and continuity.
                ck_new = new CurveKey(ck_old.Position + my, ck_old.Value, ck_old.TangentIn, ck_old.TangentOut, ck_old.Continuity);

                curveVariable.Keys.RemoveAt(grCurrentPointEditing);
                // The collection keeps keys ordered by position, so the re-added key may land at a
                // new index; with keys at 0, 0.5 and 1, moving the middle key by +0.6 makes it
                // last, at index 2.
                curveVariable.Keys.Add(ck_new);

                // Because the old CurveKey has probably been thrown around the list we have to make sure the current point we are editing points at the correct entity
                grCurrentPointEditing = curveVariable.Keys.IndexOf(ck_new);
                Validate_GraphEditingPoint(); // I don't think I need this here, but its just a prarnoia.
            }
        }

        /// <summary>
        /// The tangent step is a fixed 0.1 rather than one of the graph move steps.
        /// </summary>
        public void GraphPoint_MoveTangent_Up(GPEnumSide side)
        {
            // Move in the tangent in the Y direction
            GraphPoint_MoveTangent(side, 0.1f);

        }
        public void GraphPoint_MoveTangent_Down(GPEnumSide side)
        {
            // Move in the tangent in the Y direction
            GraphPoint_MoveTangent(side, -0.1f);
        }

        /// <summary>
        /// Holding increase gives ×5 and both give ×2.5; after the left-side inversion, Up with no
        /// modifier changes TangentIn by -0.1 and TangentOut by +0.1.
        /// </summary>
        internal void GraphPoint_MoveTangent(GPEnumSide side, float mt)
        {
            if (DebugConsoleModeContainer.isDecreaseModifierDown == true)
            {
                mt *= 0.5f;
            }
            if (DebugConsoleModeContainer.isIncreaseModifierDown == true)
            {
                mt *= 5f;
            }

            if (side == GPEnumSide.Left)
            {
                mt *= -1f; // Invert teh input if wer moving the left hand tangent.
            }

            if (Validate_GraphEditingPoint())
            {
                // Move the tangent on the chosen side
                if (side == GPEnumSide.Left)
                {
                    curveVariable.Keys[grCurrentPointEditing].TangentIn += mt;
                }
                else if (side == GPEnumSide.Right)
                {
                    curveVariable.Keys[grCurrentPointEditing].TangentOut += mt;
                }
            }
        }

        internal void GraphPoint_Remove()
        {
            // Removal needs at least two keys, so a curve never drops to zero keys through this
            // method.
            if (Graph_NumberOfPoints() < 2)
            {
                return; // you can't delete a point otherwise there will be no points left
            }

            if (Validate_GraphEditingPoint())
            {
                curveVariable.Keys.RemoveAt(grCurrentPointEditing);
                // Selecting the previous key after removal keeps the selection near where it was;
                // removing key 0 gives -1, which the clamp turns back into 0.
                Graph_MoveToPrevPoint();
            }
        }

        /// <summary>
        /// Inserts a key halfway between the selected key and the next one, or just past the last
        /// key, taking its Y from the current curve so the shape barely changes.
        /// </summary>
        internal void GraphPoint_Add()
        {
            float ggx = 0;  // Ok, this is Guess X
            float CurrentPointX = 0f; // The point we were editing adding to

            if (Validate_GraphEditingPoint())
            {
                int numPoints = Graph_NumberOfPoints();
                int nextPoint = grCurrentPointEditing + 1;

                // Depending whether the point we're inserting it between or not affects how far in advnace points are guessed.
                CurrentPointX = curveVariable.Keys[grCurrentPointEditing].Position;

                if (nextPoint > numPoints)
                {
                    return;
                }
                else if (nextPoint < numPoints)
                {
                    // Between keys the new X is their midpoint; with the selection at 0.5 and the
                    // next key at 1.0, the new key goes at 0.75.
                    ggx = curveVariable.Keys[nextPoint].Position;
                }
                else
                {
                    // We're at the right of the graph, so just add a lot more.
                    ggx = CurrentPointX + (grAmountToMovePointsX * 4f);
                }

                // Guess a new middle X position
                float middleX = (CurrentPointX + ggx) * 0.5f;

                // Guess the Y value for the new middle point
                float middleY = EvaluateGraph(middleX);

                // Because its position lies between the selected key and the next, or past the
                // last, the new key sorts into index nextPoint, which is the key whose tangent is
                // then recomputed and which the following move selects.
                Curve_AddNewCurveKey(middleX, middleY);

                // Recalculate the tangent of the new point so it links to the neighbouring sections of the curve.
                curveVariable.ComputeTangent(nextPoint, CurveTangent.Smooth);

                // Moving to the next point selects the newly added point.
                Graph_MoveToNextPoint();
            }
        }

        /// <summary>
        /// Recomputes only the selected key's tangents, leaving any hand-set tangents on other keys
        /// unchanged.
        /// </summary>
        internal void GraphPoint_ComputeTangent(bool smooth)
        {
            CurveTangent cst = CurveTangent.Smooth;
            if (!smooth)
            {
                cst = CurveTangent.Linear;
            }

            if (Validate_GraphEditingPoint())
            {
                curveVariable.ComputeTangent(grCurrentPointEditing, cst);
            }
        }

        internal void GraphPoint_MakeSegmentStep(bool makeIntoStep)
        {
            CurveKey ck = null;

            CurveContinuity cc = CurveContinuity.Smooth;
            if (makeIntoStep)
            {
                // With Step continuity the curve holds this key's value until the next key instead
                // of interpolating to it.
                cc = CurveContinuity.Step; // Stepped
            }

            if (Validate_GraphEditingPoint())
            {
                ck = curveVariable.Keys[grCurrentPointEditing];
                if (ck.Continuity != cc)
                {
                    ck.Continuity = cc;
                }
            }

        }

        internal void GraphPoint_ToggleSegmentStepOrContinuous()
        {
            if (Validate_GraphEditingPoint())
            {
                CurveKey ck = curveVariable.Keys[grCurrentPointEditing];
                if (ck.Continuity == CurveContinuity.Smooth)
                {
                    ck.Continuity = CurveContinuity.Step;
                }
                else
                {
                    ck.Continuity = CurveContinuity.Smooth;
                }
            }
        }

        /// <summary>
        /// Recomputes every key, so tangents changed by hand with the tangent moves are
        /// overwritten.
        /// </summary>
        internal void Graph_RecalculateAllTangents(bool smooth)
        {
            if (smooth)
            {
                curveVariable.ComputeTangents(CurveTangent.Smooth);
            }
            else
            {
                curveVariable.ComputeTangents(CurveTangent.Linear);
            }
        }

        internal void Graph_SendToClipboard()
        {
            string cc = CurveHelpers.CreateCurveInitialiserString(curveVariable);
            // The curve goes to the clipboard as the text CurveHelpers builds from it.
            ClipboardHelper.SendTextToClipboard(cc);
        }

        // Colour Editing

        internal void ColourHSV_NextComponent()
        {
            // Stops at component 3 rather than wrapping back to 0.
            vec4CurrentComponentEditing++;
            Vec4Validate_Vec4CurrentComponentEditing();
        }

        internal void ColourHSV_PrevComponent()
        {
            vec4CurrentComponentEditing--;
            Vec4Validate_Vec4CurrentComponentEditing();
        }

        internal void ColourHSV_IncrementComponent()
        {
            ColourHSV_IncrementOrDecrementComponent(true);
        }

        internal void ColourHSV_DecrementComponent()
        {
            ColourHSV_IncrementOrDecrementComponent(false);
        }

        internal void ColourHSV_IncrementOrDecrementComponent(bool increment)
        {
            // The decrease modifier scales by 0.1 here, not by 0.5 as in the numeric and curve
            // steps; holding both gives ×1, so a 0.01 step becomes 0.001, 0.1 or stays 0.01.
            float modifier = increment == true ? 1f : -1f;
            if (DebugConsoleModeContainer.isDecreaseModifierDown == true)
            {
                modifier *= 0.1f;
            }
            if (DebugConsoleModeContainer.isIncreaseModifierDown == true)
            {
                modifier *= 10f;
            }

            if (vec4CurrentComponentEditing == 0)
            {
                vec4VariableValue.X += vec4IncrementDecrementAmount.X * modifier;
                // Only hue, and only in HSV mode, wraps; it jumps to the opposite end instead of
                // carrying the remainder, so 0.98 + 0.05 becomes 0, not 0.03.
                if (isInHSVMode)
                {
                    // Hue wraps round
                    if (vec4VariableValue.X > 1)
                    {
                        vec4VariableValue.X = 0;
                    }
                    else if (vec4VariableValue.X < 0)
                    {
                        vec4VariableValue.X = 1f;
                    }
                }
            }
            else if (vec4CurrentComponentEditing == 1)
            {
                vec4VariableValue.Y += vec4IncrementDecrementAmount.Y * modifier;
            }
            else if (vec4CurrentComponentEditing == 2)
            {
                vec4VariableValue.Z += vec4IncrementDecrementAmount.Z * modifier;
            }
            else if (vec4CurrentComponentEditing == 3)
            {
                vec4VariableValue.W += vec4IncrementDecrementAmount.W * modifier;
            }

            // Every component is then clamped, so in RGB mode the first component just stops at 0
            // or 1.
            ColourHSV_ValidateColour();
        }

        private void ColourHSV_ValidateColour()
        {
            // Make sure it's between 0 and 1
            vec4VariableValue = Vector4.Min(vec4VariableValue, Vector4.One);
            // Vector4.Min and Vector4.Max work per component, giving each of X, Y, Z and W the
            // range 0..1.
            vec4VariableValue = Vector4.Max(vec4VariableValue, Vector4.Zero);
        }

        private void Vec4Validate_Vec4CurrentComponentEditing()
        {
            if (vec4CurrentComponentEditing < 0)
            {
                vec4CurrentComponentEditing = 0;
            }
            else if (vec4CurrentComponentEditing > 3)
            {
                vec4CurrentComponentEditing = 3;
            }
        }

        public Vector4 GetColour_Vec4()
        {
            // Callers always get RGBA out, whichever space the value is stored in.
            Vector4 v = vec4VariableValue;

            if (isInHSVMode == true)
            {
                v = ColourHelpers.HSVToRGB(vec4VariableValue);
            }
            return v;
        }

        public Color GetColour()
        {
            return new Color(GetColour_Vec4());
        }

        public Color GetColourOpaque()
        {
            Vector4 v = GetColour_Vec4();
            // Alpha is forced to 1 after conversion so the stored alpha is ignored.
            v.W = 1f;
            return new Color(v);
        }

        internal void Colour_ToggleHSVRGBModeAndConvert()
        {
            if (isInHSVMode == true)
            {
                // You're currently in HSV mode so convert to RGB.
                vec4VariableValue = ColourHelpers.HSVToRGB(vec4VariableValue);
                // The initial value is converted too, so a later revert restores a value in the
                // same colour space as the current one.
                vec4VariableInitialValue = ColourHelpers.HSVToRGB(vec4VariableInitialValue);
                isInHSVMode = false;
            }
            else
            {
                vec4VariableValue = ColourHelpers.RGBToHSV(vec4VariableValue);
                vec4VariableInitialValue = ColourHelpers.RGBToHSV(vec4VariableInitialValue);
                isInHSVMode = true;
            }

        }

        internal string Colour_GetRGBString()
        {
            Vector4 v = new Vector4();
            if (isInHSVMode == true)
            {
                v = ColourHelpers.HSVToRGB(vec4VariableValue);
            }
            else
            {
                v = vec4VariableValue;
            }

            // Always reports RGBA to three decimals, converting from HSV when needed.
            string s = string.Format("RGBA ({0:F03}, {1:F03}, {2:F03}, {3:F03})", v.X, v.Y, v.Z, v.W);
            return s;
        }

        internal string Colour_GetHSVString()
        {
            Vector4 v = new Vector4();
            if (isInHSVMode == true)
            {
                v = vec4VariableValue;
            }
            else
            {
                v = ColourHelpers.RGBToHSV(vec4VariableValue);
            }

            // Hue is shown in degrees and the rest as percentages to one decimal; HSVA (0.5, 1,
            // 0.25, 1) prints as "HSVA (180.0, 100.0, 25.0, 100.0)".
            string s = string.Format("HSVA ({0:F01}, {1:F01}, {2:F01}, {3:F01})", v.X * 360f, v.Y * 100f, v.Z * 100f, v.W * 100f);
            return s;
        }


    }
}
