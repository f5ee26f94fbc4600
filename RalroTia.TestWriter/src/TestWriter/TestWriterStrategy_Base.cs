/*
 * Builds the C# source of a [TestMethod] that rebuilds the current design model in code, runs the
 * calculation and asserts the results that the running application has already produced. GetTest
 * takes the view controller's model as the position, starts a fresh StringBuilder and switches the
 * thread to the invariant culture while the subclass's CreateTest runs. The protected helpers then
 * append parts of the method to that shared builder. Header opens the method and Close ends it, so
 * a subclass calls them first and last, with the input sections and Calculation in between.
 * Results reads the live results from the calculation service and walks them by reflection,
 * turning each recognised property into an Assert line and wrapping nested objects in #region
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Globalization;
using System.Reflection;
using System.Collections;

using SellaVia.TestWriter.Contracts;
using RalroTia.Contracts;
using RalroTia.Services;
using FentaVan.Extensions;

namespace RalroTia.TestWriter
{
    /// <summary>
    /// Subclasses only implement CreateTest, which chooses which helpers run and in what order;
    /// everything the helpers need is held in the instance fields below.
    /// </summary>
    internal abstract class TestWriterStrategy_Base : ITestWriterStrategy
    {
        /// <summary>
        /// Kept so that Results can resolve the calculation service when the results are written,
        /// not when the strategy is built.
        /// </summary>
        protected IServiceProvider m_serviceProvider;

        /// <summary>
        /// Resolved once in the constructor; its Model is read again on every GetTest call, so each
        /// test reflects the model shown at that moment.
        /// </summary>
        protected IViewController m_viewController;
        /// <summary>
        /// Set by GetTest through an as cast, so it is null when the model is not an IPosition;
        /// every input helper reads its values from here without a further check.
        /// </summary>
        protected IPosition m_position;

        /// <summary>
        /// Replaced at the start of each GetTest; the helpers only append to it, so output from one
        /// call never leaks into the next.
        /// </summary>
        protected StringBuilder sb;

        /// <summary>
        /// Property names skipped by PropertyInfoOutput and SectionsPropertyInfoOutput at any
        /// nesting depth. Matching is by name only, so a property with one of these names is
        /// dropped in whatever result type it appears.
        /// </summary>
        protected List<string> m_propertyFilterOut = new List<string>
        {
            "AnchorPositions",
            "AnchorPositionsLocal",
            "Normal",
            "Abs",
            "Direction",
            "MovementCorridors",
            "SortPoint"
        };
        /// <summary>
        /// List properties whose elements are separated by a blank line in the generated asserts;
        /// elements of any other list follow each other with no gap.
        /// </summary>
        protected List<string> m_appendLineListIndexChanged= new List<string>
        {
            "Rails",
        };


        /// <summary>
        /// Only the view controller is resolved here; the calculation service is looked up later,
        /// in Results.
        /// </summary>
        public TestWriterStrategy_Base(IServiceProvider container)
        {
            m_serviceProvider = container;
            m_viewController = container.GetService<IViewController>();
        }

        /// <summary>
        /// Entry point for callers. It refreshes m_position and sb first, so the helpers called
        /// from CreateTest always work on the current model and on an empty builder.
        /// </summary>
        public string GetTest()
        {
            // Saved so the caller's culture can be put back once generation is finished.
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            m_position = m_viewController.Model as IPosition;

            sb = new StringBuilder();
           
            // Numbers are written with string.Format, which uses the current culture. Under a
            // culture with a decimal comma, 0.5 would be emitted as "0,5", which the generated C#
            // would read as two arguments. The invariant culture writes "0.5".
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            string test = CreateTest();
            Thread.CurrentThread.CurrentCulture = currentCulture;

            return test;
        }

        protected abstract string CreateTest();

        /// <summary>
        /// Opens the test method and must run first: it writes the attribute, the signature and the
        /// opening brace that Close later balances. It also writes the lines that create the
        /// Position and assign it to the view controller.
        /// </summary>
        protected void Header(string testName)
        {
            sb.AppendLine("[TestMethod]");
            // Builds the method name as <testName>_<position name> and turns characters that
            // cannot appear in an identifier into underscores. For example, test name "Test 1" and
            // position name "A-1 (30°)" give Test_1_A_1__30DEG_. The position name also maps
            // brackets and commas, and replaces °, > and < with DEG, GT and LT.
            sb.AppendLine(string.Format("public void {0}_{1}()", Regex.Replace(testName, @"(\=|\+|\-|\*|\/| |\.|\|)", "_"), Regex.Replace(m_position.Name, @"(\(|\)|\[|\]|\=|\+|\-|\*|\/| |\.|\,|\|)", "_").Replace("°", "DEG").Replace(">", "GT").Replace("<", "LT")));
            sb.AppendLine("{");

            sb.AppendLine();

            // The generated body refers to applicationServices, and Calculation later refers to
            // calculationService. The test class this text is pasted into must provide both names.
            sb.AppendLine("IViewController viewController = applicationServices.GetService<IViewController>();");
            sb.AppendLine("viewController.Enabled = true;");
            sb.AppendLine();
            sb.AppendLine("Position position = new Position();");
            sb.AppendLine("viewController.Model = position;");
            sb.AppendLine();

            sb.AppendLine("//DesginCode");
            // Enum values are written as EnumType.Member through the enum's ToString. This works
            // for any single named member.
            sb.AppendLine(string.Format("position.DesignCode = EDesignCode.{0};", m_position.DesignCode));
            sb.AppendLine(string.Format("position.Region = ERegion.{0};", m_position.Region));

            sb.AppendLine();
        }

        /// <summary>
        /// Writes the column's location, shape and dimensions, and then the edge data that only
        /// some locations use.
        /// </summary>
        protected void Column()
        {
            sb.AppendLine("//Stützengeometrie");
            sb.AppendLine(string.Format("position.Column.Location = Contracts.EColumnLocation.{0};", m_position.Column.Location));
            sb.AppendLine(string.Format("position.Column.Shape = Contracts.EColumnShape.{0};", m_position.Column.Shape));
            sb.AppendLine();

            sb.AppendLine("//Stützenabmessungen");
            // The runtime type of Dimensions picks the branch, and the first match wins. If none
            // of the four interfaces matches, only the heading and a blank line are written.
            if (m_position.Column.Dimensions is IRectangularColumnDimensions)
            {
                IRectangularColumnDimensions cd = m_position.Column.Dimensions as IRectangularColumnDimensions;

                sb.AppendLine("IRectangularColumnDimensions dimensions = position.Column.Dimensions as IRectangularColumnDimensions;");
                sb.AppendLine(string.Format("dimensions.Width[Linear.mm] = {0};", cd.Width[SellaVia.Measurement.Linear.mm]));
                sb.AppendLine(string.Format("dimensions.Height[Linear.mm] = {0};", cd.Height[SellaVia.Measurement.Linear.mm]));
                
            }
            else if (m_position.Column.Dimensions is IOvalColumnDimensions)
            {
                IOvalColumnDimensions cd = m_position.Column.Dimensions as IOvalColumnDimensions;

                sb.AppendLine("IOvalColumnDimensions dimensions = position.Column.Dimensions as IOvalColumnDimensions;");
                sb.AppendLine(string.Format("dimensions.Diameter[Linear.mm] = {0};", cd.Diameter[SellaVia.Measurement.Linear.mm]));
                sb.AppendLine(string.Format("dimensions.Length[Linear.mm] = {0};", cd.Length[SellaVia.Measurement.Linear.mm]));
            }
            else if (m_position.Column.Dimensions is ICircularColumnDimensions)
            {
                ICircularColumnDimensions cd = m_position.Column.Dimensions as ICircularColumnDimensions;

                sb.AppendLine("ICircularColumnDimensions dimensions = position.Column.Dimensions as ICircularColumnDimensions;");
                sb.AppendLine(string.Format("dimensions.Diameter[Linear.mm] = {0};", cd.Diameter[SellaVia.Measurement.Linear.mm]));
            }
            else if (m_position.Column.Dimensions is IWallColumnDimensions)
            {
                IWallColumnDimensions cd = m_position.Column.Dimensions as IWallColumnDimensions;

                sb.AppendLine("IWallColumnDimensions dimensions = position.Column.Dimensions as IWallColumnDimensions;");
                // bool.ToString gives "True" or "False". Lower-casing it gives the C# literals
                // true and false.
                sb.AppendLine("dimensions.IsAutoEffectiveLength = " + cd.IsAutoEffectiveLength.ToString().ToLower() + ";");
                sb.AppendLine(string.Format("dimensions.EffectiveLength[Linear.mm] = {0};", cd.EffectiveLength[SellaVia.Measurement.Linear.mm]));
                sb.AppendLine(string.Format("dimensions.Thickness[Linear.mm] = {0};", cd.Thickness[SellaVia.Measurement.Linear.mm]));
            }
            sb.AppendLine();

            // Only the edge and corner locations that have distances write the horizontal and
            // vertical edge offsets. Wall ends and wall corners write only the edge side, and any other
            // location writes no edge block at all.
            switch (m_position.Column.Location)
            {
                case EColumnLocation.Edge:
                case EColumnLocation.ReentrantCorner:
                case EColumnLocation.Corner:
                    sb.AppendLine("//Randabstände und Randlage");
                    // EdgePosition may hold several flags. Its ToString, for example "First,
                    // Second", becomes "EColumnEdge.First | EColumnEdge.Second" after
                    // InsertEnumName adds the type prefix and the comma is replaced with " |".
                    sb.AppendLine("position.Column.Edge.EdgePosition = " + InsertEnumName(m_position.Column.Edge.EdgePosition.ToString(), "EColumnEdge").Replace(",", " |") + ";");
                    sb.AppendLine(string.Format("position.Column.Edge.Horizontal[Linear.mm] = {0};", m_position.Column.Edge.Horizontal[SellaVia.Measurement.Linear.mm]));
                    sb.AppendLine(string.Format("position.Column.Edge.Vertical[Linear.mm] = {0};", m_position.Column.Edge.Vertical[SellaVia.Measurement.Linear.mm]));
                    sb.AppendLine();
                    break;
                
                case EColumnLocation.WallEnd:
                case EColumnLocation.WallCorner:
                    sb.AppendLine("//Randlage");
                    sb.AppendLine("position.Column.Edge.EdgePosition = " + InsertEnumName(m_position.Column.Edge.EdgePosition.ToString(), "EColumnEdge").Replace(",", " |") + ";");
                    sb.AppendLine();
                    break;
            }
        }

        /// <summary>
        /// Writes the concrete grade, the slab thickness, the concrete covers and the
        /// precompression. The thickness lines depend on whether the slab thickness is constant.
        /// </summary>
        protected void Slab()
        {
            sb.AppendLine("//Plattengeometrie");
            // The grade is placed inside a C# string literal exactly as stored.
            sb.AppendLine("position.Slab.ConcreteGrade = \"" + m_position.Slab.ConcreteGrade + "\";");
            sb.AppendLine("position.Slab.Thickness.IsConstant = " + m_position.Slab.Thickness.IsConstant.ToString().ToLower() + ";");

            // A constant thickness writes a single value. Otherwise the two thicknesses, the split
            // direction and the distance are written, and these match the setters a split slab
            // uses.
            if (m_position.Slab.Thickness.IsConstant)
            {
                sb.AppendLine(string.Format("position.Slab.Thickness.Constant[Linear.mm] = {0};", m_position.Slab.Thickness.Constant[SellaVia.Measurement.Linear.mm]));
            }
            else
            {
                sb.AppendLine(string.Format("position.Slab.Thickness.Thickness1[Linear.mm] = {0};", m_position.Slab.Thickness.Thickness1[SellaVia.Measurement.Linear.mm]));
                sb.AppendLine(string.Format("position.Slab.Thickness.Thickness2[Linear.mm] = {0};", m_position.Slab.Thickness.Thickness2[SellaVia.Measurement.Linear.mm]));
                sb.AppendLine(string.Format("position.Slab.Thickness.Direction = ESlabThicknessSplitDirection.{0};", m_position.Slab.Thickness.Direction));
                sb.AppendLine(string.Format("position.Slab.Thickness.DistanceCeiling[Linear.mm] = {0};", m_position.Slab.Thickness.DistanceCeiling[SellaVia.Measurement.Linear.mm]));
            }
            
            sb.AppendLine(string.Format("position.Slab.TopConcreteCover[Linear.mm] = {0};", m_position.Slab.TopConcreteCover[SellaVia.Measurement.Linear.mm]));
            sb.AppendLine(string.Format("position.Slab.BottomConcreteCover[Linear.mm] = {0};", m_position.Slab.BottomConcreteCover[SellaVia.Measurement.Linear.mm]));

            sb.AppendLine(string.Format("position.Slab.PreCompression.PreCompression[Distributedload.N_mm2] = {0};", m_position.Slab.PreCompression.PreCompression[SellaVia.Measurement.Distributedload.N_mm2]));
            sb.AppendLine();
        }

        /// <summary>
        /// Writes the reinforcement input mode and then the values for that mode. Modes other than
        /// RatioHeight and Layers write only the InputMode line.
        /// </summary>
        protected void Reinforcement()
        {
            sb.AppendLine("//Bewehrung");

            sb.AppendLine(string.Format("position.Reinforcement.InputMode = EReinforcementInput.{0};", m_position.Reinforcement.InputMode));
            switch (m_position.Reinforcement.InputMode)
            {
                case RalroTia.Contracts.EReinforcementInput.RatioHeight:
                    // The Input object is cast to the interface that belongs to the mode. The
                    // generated code does the same cast on the new position.
                    IReinforcementInputRatioHeight rir = m_position.Reinforcement.Input as IReinforcementInputRatioHeight;
                    sb.AppendLine("IReinforcementInputRatioHeight inputRatioHeight = position.Reinforcement.Input as IReinforcementInputRatioHeight;");
                    sb.AppendLine(string.Format("inputRatioHeight.EffectiveHeight[Linear.mm] = {0};", rir.EffectiveHeight[SellaVia.Measurement.Linear.mm]));
                    sb.AppendLine(string.Format("inputRatioHeight.ReinforcementRatio =  {0};", rir.ReinforcementRatio));
                    break;
                    
                case RalroTia.Contracts.EReinforcementInput.Layers:
                    IReinforcementInputLayers layers = m_position.Reinforcement.Input as IReinforcementInputLayers;
                    sb.AppendLine("IReinforcementInputLayers inputtLayers = position.Reinforcement.Input as IReinforcementInputLayers;");
                    // Clearing first makes the generated test hold exactly the recorded layers,
                    // whatever layers a new Position starts with.
                    sb.AppendLine("inputtLayers.Layers.Clear();");

                    int index = 0;

                    foreach (IReinforcementLayer layer in layers.Layers)
                    {
                        index++;
                        sb.AppendLine(string.Format("//Layer {0}", index));
                        // Only the first layer declares newLayer with var. Later layers reuse the
                        // same variable, so the generated method compiles with any number of
                        // layers; with zero layers no variable is declared.
                        sb.AppendLine((index == 1 ? "var " : string.Empty) + "newLayer = new ReinforcementLayer();");
                        sb.AppendLine(string.Format("newLayer.Direction = EReinforcementLayerDirection.{0};", layer.Direction));
                        sb.AppendLine(string.Format("newLayer.BarDiameter[Linear.mm] = {0};", layer.BarDiameter[SellaVia.Measurement.Linear.mm]));
                        sb.AppendLine(string.Format("newLayer.Spacing[Linear.mm] = {0};", layer.Spacing[SellaVia.Measurement.Linear.mm]));
                        sb.AppendLine("inputtLayers.Layers.Add(newLayer);");
                    }

                    break;
            }
            sb.AppendLine();
        }

        /// <summary>
        /// Virtual, so a strategy can write the loads differently. The base version writes the
        /// load-increase mode, the moments when the mode needs them, the factor and the shear load.
        /// </summary>
        protected virtual void Loads()
        {
            sb.AppendLine("//Lasten und Lasterhöhung");

            sb.AppendLine(string.Format("position.Loading.LoadIncreaseFactorInput = ELoadIncreaseFactor.{0};", m_position.Loading.LoadIncreaseFactorInput));
            switch (m_position.Loading.LoadIncreaseFactorInput)
            {
                case ELoadIncreaseFactor.Calculated:
                    // Only the Calculated mode records the two moments, which the shown code reads
                    // in kNm.
                    sb.AppendLine(string.Format("position.Loading.MomentHorizontal[PointMoment.kNm] = {0};", m_position.Loading.MomentHorizontal[SellaVia.Measurement.PointMoment.kNm]));
                    sb.AppendLine(string.Format("position.Loading.MomentVertical[PointMoment.kNm] = {0};", m_position.Loading.MomentVertical[SellaVia.Measurement.PointMoment.kNm]));
                    break;
                case ELoadIncreaseFactor.Input:
                case ELoadIncreaseFactor.Default:
                    break;
            }
            // The factor is always written after the mode-specific values, so for the Input and
            // Default modes the recorded factor is the only load-increase input the test carries.
            sb.AppendLine(string.Format("position.Loading.LoadIncreaseFactor = {0};", m_position.Loading.LoadIncreaseFactor));

            // The shear load is written in kN, matching the Pointload.kN indexer used in the
            // generated line.
            sb.AppendLine(string.Format("position.Loading.ShearLoad[Pointload.kN] = {0};", m_position.Loading.ShearLoad[SellaVia.Measurement.Pointload.kN]));

            sb.AppendLine();
        }

        /// <summary>
        /// Writes the rectangular openings and then the circular openings, each numbered from 1
        /// within its own kind.
        /// </summary>
        protected void Openings()
        {
            // With no openings of either kind the method writes nothing at all, not even a heading
            // or a blank line.
            if (m_position.Openings.RectangularOpenings.Count() == 0 && m_position.Openings.CircularOpenings.Count() == 0)
            {
                return;
            }

            if (m_position.Openings.RectangularOpenings.Count() > 0)
            {
                int index = 0;
                foreach (IRectangularOpening opening in m_position.Openings.RectangularOpenings)
                {
                    index++;
                    sb.AppendLine(string.Format("//Rechtecköffnung {0}", index));
                    // As with the layers, only the first opening of a kind declares its variable
                    // with var; the first circular opening declares newCircularOpening separately.
                    sb.AppendLine((index == 1 ? "var " : string.Empty) + "newRectangularOpening = new RectangularOpening();");
                    sb.AppendLine(string.Format("newRectangularOpening.Shape = EOpeningShape.{0};", opening.Shape));
                    sb.AppendLine(string.Format("newRectangularOpening.Center.X[Linear.mm] = {0};", opening.Center.X[SellaVia.Measurement.Linear.mm]));
                    sb.AppendLine(string.Format("newRectangularOpening.Center.Y[Linear.mm] = {0};", opening.Center.Y[SellaVia.Measurement.Linear.mm]));
                    sb.AppendLine(string.Format("newRectangularOpening.Width[Linear.mm] = {0};", opening.Width[SellaVia.Measurement.Linear.mm]));
                    sb.AppendLine(string.Format("newRectangularOpening.Height[Linear.mm] = {0};", opening.Height[SellaVia.Measurement.Linear.mm]));

                    sb.AppendLine("position.Openings.RectangularOpenings.Add(newRectangularOpening);");
                    sb.AppendLine();
                }
            }

            if (m_position.Openings.CircularOpenings.Count() > 0)
            {
                int index = 0;
                foreach (ICircularOpening opening in m_position.Openings.CircularOpenings)
                {
                    index++;
                    sb.AppendLine(string.Format("//Kreisöffnung {0}", index));
                    sb.AppendLine((index == 1 ? "var " : string.Empty) + "newCircularOpening = new CircularOpening();");
                    sb.AppendLine(string.Format("newCircularOpening.Shape = EOpeningShape.{0};", opening.Shape));
                    sb.AppendLine(string.Format("newCircularOpening.Center.X[Linear.mm] = {0};", opening.Center.X[SellaVia.Measurement.Linear.mm]));
                    sb.AppendLine(string.Format("newCircularOpening.Center.Y[Linear.mm] = {0};", opening.Center.Y[SellaVia.Measurement.Linear.mm]));
                    sb.AppendLine(string.Format("newCircularOpening.Diameter[Linear.mm] = {0};", opening.Diameter[SellaVia.Measurement.Linear.mm]));

                    sb.AppendLine("position.Openings.CircularOpenings.Add(newCircularOpening);");
                    sb.AppendLine();
                }
            }
        }

        /// <summary>
        /// Writes the stud layout, the stud diameter, the distance to the first stud, the column
        /// type and the distribution-rail flag. Unlike the other input sections it ends without a
        /// blank line.
        /// </summary>
        protected void RalrotiaOptions()
        {
            sb.AppendLine("//Ralrotia-Optionen");
            sb.AppendLine(string.Format("position.RalroTia.RalrotiaLayout = ERalrotiaLayout.{0};", m_position.RalroTia.RalrotiaLayout));
            sb.AppendLine(string.Format("position.RalroTia.RalrotiaStudDiameter[Linear.mm] = {0};", m_position.RalroTia.RalrotiaStudDiameter[SellaVia.Measurement.Linear.mm]));
            // Written as a bare number without a unit indexer, just as the property is read here.
            sb.AppendLine(string.Format("position.RalroTia.DistanceToFirstStud = {0};", m_position.RalroTia.DistanceToFirstStud));
            sb.AppendLine(string.Format("position.RalroTia.LargeAndElongatedColumns = ERalroTiaColumnType.{0};", m_position.RalroTia.LargeAndElongatedColumns));
            sb.AppendLine("position.RalroTia.IncludeDistributionRails = " + m_position.RalroTia.IncludeDistributionRails.ToString().ToLower() + ";");
        }

        /// <summary>
        /// Emits the call that runs the calculation in the generated test. The assert lines that
        /// Results writes have to come after this call in the generated method.
        /// </summary>
        protected void Calculation()
        {
            sb.AppendLine("//Berechnen");
            sb.AppendLine("calculationService.Start(position);");
            sb.AppendLine();
        }

        /// <summary>
        /// Writes the brace that closes the method opened by Header, so it must be the last part a
        /// strategy appends.
        /// </summary>
        protected void Close()
        {
            sb.AppendLine("}");
        }

        /// <summary>
        /// Turns the results that the application currently holds into assertions. This means the
        /// generated test checks that a later run reproduces the current numbers.
        /// </summary>
        protected void Results()
        {
            ICalculationService cs = m_serviceProvider.GetService<ICalculationService>();

            // The region is opened before the null check, so with no service or no results the
            // output still contains an empty "Ergebnisse" region.
            StartRegion("Ergebnisse");
            if (cs?.Results == null)
            {
                EndRegion();
                return;
            }

            // The results variable in the generated code is typed as the first interface of the
            // runtime result type whose name is not IResults. Type.ToString gives the
            // namespace-qualified name, so no using directive is needed for it.
            string resultTypeStr = cs?.Results.GetType().GetInterfaces().Where(n => n.Name != "IResults").FirstOrDefault().ToString();
            sb.AppendLine(resultTypeStr + " results = calculationService.Results as " + resultTypeStr + ";");
            // Top-level properties are visited in reflection order. Nested objects and list
            // elements are instead sorted by name further down.
            foreach (PropertyInfo pi in cs?.Results.GetType().GetProperties())
            {
                // The root access path is just "results", the variable declared on the line above.
                // Nested calls extend it, for example to results.Name[0].
                PropertyInfoOutput(pi, cs?.Results, string.Format("results", ""));
            }
            EndRegion();
        }

        /// <summary>
        /// Writes assert lines for one property of resultObj, using resultText as the C# path to
        /// that object. It returns true when it handled the property, including filtered ones, and
        /// false when the type is not recognised, in which case nothing is written. No caller uses
        /// the return value.
        /// </summary>
        private bool PropertyInfoOutput(PropertyInfo pi, object resultObj, string resultText)
        {
            #region Exclude Properties
            if (m_propertyFilterOut.Contains(pi.Name))
            {
                return true;
            }
            #endregion
            #region Default Typs
            if (pi.PropertyType == typeof(bool))
            {
                // Lower-cased for the same reason as in the input helpers, so the expected value
                // is a valid C# bool literal.
                sb.AppendLine(string.Format("            Assert.AreEqual({1}, {2}.{0});", pi.Name, pi.GetValue(resultObj).ToString().ToLower(), resultText));
                return true;
            }
            if (pi.PropertyType == typeof(double))
            {
                double value = (double)pi.GetValue(resultObj);
                // NaN and infinity print as "NaN" and "Infinity", which are not C# literals. These
                // cases therefore assert through double.IsNaN and double.IsInfinity instead.
                // IsInfinity accepts both signs, so the sign is not checked.
                if(double.IsNaN(value))
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual(true, double.IsNaN({2}.{0}));", pi.Name, value, resultText));
                }
                else if (double.IsInfinity(value))
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual(true, double.IsInfinity({2}.{0}));", pi.Name, value, resultText));
                }
                else
                {
                    // Finite values are compared with an absolute tolerance of 0.0001, so results
                    // such as 12.34567 and 12.34562 still pass.
                    sb.AppendLine(string.Format("            Assert.AreEqual({1}, {2}.{0}, .0001);", pi.Name, value, resultText));
                }
                return true;
            }
            if (pi.PropertyType == typeof(int))
            {
                int value = (int)pi.GetValue(resultObj);
                sb.AppendLine(string.Format("            Assert.AreEqual({1}, {2}.{0}, .0001);", pi.Name, value, resultText));
                return true;
            }
            if (pi.PropertyType == typeof(string))
            {
                // Non-null strings are wrapped in quotes exactly as stored. A null value becomes
                // the literal null, so the assert expects null.
                string value = pi.GetValue(resultObj) != null ? "\"" + (string)pi.GetValue(resultObj) + "\"" : "null";
                sb.AppendLine(string.Format("            Assert.AreEqual({1}, {2}.{0});", pi.Name, value, resultText));
                return true;
            }
            #endregion
            #region SellaVia.Measurement
            // Each measurement type is read in one fixed unit and asserted through the indexer for
            // that unit: kN here, then kNm, kN/m, mm, N/mm², mm² and degrees. Each uses the same
            // NaN, infinity and tolerance split as plain doubles.
            if (pi.PropertyType == typeof(SellaVia.Measurement.Pointload))
            {
                SellaVia.Measurement.Pointload value = pi.GetValue(resultObj) as SellaVia.Measurement.Pointload;
                if(double.IsNaN(value.Value(SellaVia.Measurement.Pointload.kN)))
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual(true, double.IsNaN({2}.{0}[Pointload.kN]));", pi.Name, value, resultText));
                }
                else if(double.IsInfinity(value.Value(SellaVia.Measurement.Pointload.kN)))
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual(true, double.IsInfinity({2}.{0}[Pointload.kN]));", pi.Name, value, resultText));
                }
                else
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual({1}, {2}.{0}[Pointload.kN], .0001);", pi.Name, value.Value(SellaVia.Measurement.Pointload.kN), resultText));
                }
                return true;
            }
            if (pi.PropertyType == typeof(SellaVia.Measurement.PointMoment))
            {
                SellaVia.Measurement.PointMoment value = pi.GetValue(resultObj) as SellaVia.Measurement.PointMoment;
                if(double.IsNaN(value.Value(SellaVia.Measurement.PointMoment.kNm)))
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual(true, double.IsNaN({2}.{0}[PointMoment.kNm]));", pi.Name, value, resultText));
                }
                else if(double.IsInfinity(value.Value(SellaVia.Measurement.PointMoment.kNm)))
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual(true, double.IsInfinity({2}.{0}[PointMoment.kNm]));", pi.Name, value, resultText));
                }
                else
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual({1}, {2}.{0}[PointMoment.kNm], .0001);", pi.Name, value.Value(SellaVia.Measurement.PointMoment.kNm), resultText));
                }
                
                return true;
            }
            if (pi.PropertyType == typeof(SellaVia.Measurement.Lineload))
            {
                SellaVia.Measurement.Lineload value = pi.GetValue(resultObj) as SellaVia.Measurement.Lineload;
                if(double.IsNaN(value.Value(SellaVia.Measurement.Lineload.kN_m)))
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual(true, double.IsNaN({2}.{0}[Lineload.kN_m]));", pi.Name, value, resultText));
                }
                else if (double.IsInfinity(value.Value(SellaVia.Measurement.Lineload.kN_m)))
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual(true, double.IsInfinity({2}.{0}[Lineload.kN_m]));", pi.Name, value, resultText));
                }
                else
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual({1}, {2}.{0}[Lineload.kN_m], .0001);", pi.Name, value.Value(SellaVia.Measurement.Lineload.kN_m), resultText));
                }
                
                return true;
            }
            if (pi.PropertyType == typeof(SellaVia.Measurement.Linear))
            {
                SellaVia.Measurement.Linear value = pi.GetValue(resultObj) as SellaVia.Measurement.Linear;
                if(double.IsNaN(value.Value(SellaVia.Measurement.Linear.mm)))
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual(true, double.IsNaN({2}.{0}[Linear.mm]));", pi.Name, value, resultText));
                }
                else if(double.IsInfinity(value.Value(SellaVia.Measurement.Linear.mm)))
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual(true, double.IsInfinity({2}.{0}[Linear.mm]));", pi.Name, value, resultText));
                }
                else
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual({1}, {2}.{0}[Linear.mm], .0001);", pi.Name, value.Value(SellaVia.Measurement.Linear.mm), resultText));
                }

                return true;
            }
            if (pi.PropertyType == typeof(SellaVia.Measurement.Distributedload))
            {
                SellaVia.Measurement.Distributedload value = pi.GetValue(resultObj) as SellaVia.Measurement.Distributedload;
                if(double.IsNaN(value.Value(SellaVia.Measurement.Distributedload.N_mm2)))
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual(true, double.IsNaN({2}.{0}[Distributedload.N_mm2]));", pi.Name, value, resultText));
                }
                else if(double.IsInfinity(value.Value(SellaVia.Measurement.Distributedload.N_mm2)))
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual(true, double.IsInfinity({2}.{0}[Distributedload.N_mm2]));", pi.Name, value, resultText));
                }
                else
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual({1}, {2}.{0}[Distributedload.N_mm2], .0001);", pi.Name, value.Value(SellaVia.Measurement.Distributedload.N_mm2), resultText));
                }
                
                return true;
            }
            if (pi.PropertyType == typeof(SellaVia.Measurement.Surface))
            {
                SellaVia.Measurement.Surface value = pi.GetValue(resultObj) as SellaVia.Measurement.Surface;
                if(double.IsNaN(value.Value(SellaVia.Measurement.Surface.mm2)))
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual(true, double.IsNaN({2}.{0}[Surface.mm2]));", pi.Name, value, resultText));
                }
                else if(double.IsInfinity(value.Value(SellaVia.Measurement.Surface.mm2)))
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual(true, double.IsInfinity({2}.{0}[Surface.mm2]));", pi.Name, value, resultText));
                }
                else
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual({1}, {2}.{0}[Surface.mm2], .0001);", pi.Name, value.Value(SellaVia.Measurement.Surface.mm2), resultText));
                }
                
                return true;
            }
            if (pi.PropertyType == typeof(SellaVia.Measurement.Degree))
            {
                SellaVia.Measurement.Degree value = pi.GetValue(resultObj) as SellaVia.Measurement.Degree;
                if(double.IsNaN(value.Value(SellaVia.Measurement.Degree.DEG)))
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual(true, double.IsNaN({2}.{0}[Degree.DEG]));", pi.Name, value, resultText));
                }
                else if(double.IsInfinity(value.Value(SellaVia.Measurement.Degree.DEG)))
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual(true, double.IsInfinity({2}.{0}[Degree.DEG]));", pi.Name, value, resultText));
                }
                else
                {
                    sb.AppendLine(string.Format("            Assert.AreEqual({1}, {2}.{0}[Degree.DEG], .0001);", pi.Name, value.Value(SellaVia.Measurement.Degree.DEG), resultText));
                }

                return true;
            }
            #endregion
            #region SellaVia.Math
            // A vector is not asserted as a whole. Each of its properties is visited in name
            // order, with the vector's property name added to the path, for example
            // results.Name.X.
            if (pi.PropertyType == typeof(SellaVia.Math.Vector2D))
            {
                SellaVia.Math.Vector2D value = (SellaVia.Math.Vector2D)pi.GetValue(resultObj);
                PropertyInfo[] pis = value?.GetType().GetProperties().OrderBy(n => n.Name).ToArray();
                if (pis != null)
                {
                    foreach (PropertyInfo _pi in pis)
                    {
                        PropertyInfoOutput(_pi, value, string.Format(resultText + "." + pi.Name));
                    }
                }
                return true;
            }
            if (pi.PropertyType == typeof(SellaVia.Math.UnitVector2D))
            {
                SellaVia.Math.Vector2D value = (SellaVia.Math.Vector2D)pi.GetValue(resultObj);
                // For unit vectors only Angle, X and Y are asserted, in that order, because
                // OrderBy sorts the names alphabetically.
                PropertyInfo[] pis = value?.GetType().GetProperties().Where(n => n.Name == "X" || n.Name == "Y" || n.Name == "Angle").OrderBy(n => n.Name).ToArray();
                if (pis != null)
                {
                    foreach (PropertyInfo _pi in pis)
                    {
                        PropertyInfoOutput(_pi, value, string.Format(resultText + "." + pi.Name));
                    }
                }

                return true;
            }
            #endregion
            #region RalroTia.Contracts
            if (pi.PropertyType == typeof(RalroTia.Contracts.EErrorID))
            {
                EErrorID value = (EErrorID)pi.GetValue(resultObj);
                // Error IDs are written with the EErrorID prefix so the expected value is a valid
                // enum expression.
                sb.AppendLine(string.Format("            Assert.AreEqual(EErrorID.{1}, {2}.{0});", pi.Name, value, resultText));
                return true;
            }
            #endregion
            #region Generic Types
            // Only properties declared as List<T> or IList<T> take this branch. Other generic
            // types fall through to the checks below.
            if(pi.PropertyType.IsGenericType)
            {
                Type type = pi.PropertyType.GetGenericTypeDefinition();
                if (type == typeof(List<>) || type == typeof(IList<>))
                {
                    Type genericType = pi.PropertyType.GetGenericArguments()[0];
                    IList list = pi.GetValue(resultObj) as IList;
                    // A null or empty list writes nothing. It then falls through to checks that do
                    // not match a list type, so the method returns false.
                    if(list != null && list.Count > 0)
                    {
                        StartRegion(pi.Name);
                        

                        // Each element's properties are sorted by name and addressed by index. For
                        // example, the element at index 2 of Rails gives paths such as
                        // results.Rails[2].X.
                        for(int index = 0; index < list.Count; index++)
                        {
                            foreach (PropertyInfo _pi in list[index].GetType().GetProperties().OrderBy(n => n.Name).ToArray())
                            {
                                PropertyInfoOutput(_pi, list[index], resultText + string.Format(".{0}[{1}]", pi.Name, index));
                            }

                            // The index check stops a blank line from being added after the last
                            // element, so the region closes directly after it.
                            if(m_appendLineListIndexChanged.Contains(pi.Name) && index < list.Count - 1)
                            {
                                sb.AppendLine();
                            }
                            
                        }

                        EndRegion();
                        return true;
                    }
                }
            }
            #endregion Generic Types
            // Arrangement results are written in a region of their own by the helper below.
            if (pi.PropertyType == typeof(RalroTia.Contracts.IArrangement))
            {
                return IArrangementPropertyInfoOutput(pi, resultObj);
            }
            #region IRailResults
            if (pi.PropertyType == typeof(RalroTia.Contracts.IRailResults))
            {
                IRailResults value = (IRailResults)pi.GetValue(resultObj);
                PropertyInfo[] pis = value?.GetType().GetProperties();
                if (pis != null)
                {
                    StartRegion(pi.Name);
                    foreach (PropertyInfo _pi in pis)
                    {
                        // The path starts again at "results." plus the property name, whatever
                        // resultText the caller passed. This path matches only when the property
                        // sits directly on the root results object.
                        PropertyInfoOutput(_pi, value, string.Format("results." + pi.Name));
                    }
                    EndRegion();
                }
                return true;
            }
            #endregion
            #region IEC2PlasticShearStessDistributionResults
            if (pi.PropertyType == typeof(RalroTia.Contracts.IEC2PlasticShearStessDistributionResults))
            {
                IEC2PlasticShearStessDistributionResults value = (IEC2PlasticShearStessDistributionResults)pi.GetValue(resultObj);
                PropertyInfo[] pis = value?.GetType().GetProperties();
                if (pis != null)
                {
                    // The blank line and the region title separate this group of asserts from the
                    // lines before it in the generated method.
                    sb.AppendLine();
                    StartRegion("Berechnung des Lasterhöhungsbeiwertes");
                    foreach (PropertyInfo _pi in pis)
                    {
                        PropertyInfoOutput(_pi, value, string.Format("results." + pi.Name));
                    }
                    EndRegion();
                }

                return true;
            }
            #endregion
            #region IPerimeter
            if (pi.PropertyType == typeof(RalroTia.Contracts.IPerimeter))
            {
                IPerimeter value = (IPerimeter)pi.GetValue(resultObj);
                PropertyInfo[] pis = value?.GetType().GetProperties();
                if (pis != null)
                {
                    StartRegion("Perimeter");
                    foreach (PropertyInfo _pi in pis)
                    {
                        // The Sections list holds sections of different interfaces, so it goes
                        // through SectionsPropertyInfoOutput, which casts each element. Every
                        // other perimeter property takes the general path.
                        if (_pi.Name.Equals("Sections"))
                        {
                            if (SectionsPropertyInfoOutput(_pi, value, string.Format("results." + pi.Name)))
                            {

                            }
                        }
                        else
                        {
                            PropertyInfoOutput(_pi, value, string.Format("results." + pi.Name));
                        }
                    }
                    EndRegion();
                }
                return true;
            }
            #endregion

            return false;
        }

        /// <summary>
        /// Writes an Arrangement region preceded by a blank line. The access path is always
        /// results.Arrangement, whatever the name of the property that was found. It returns true
        /// even when the value is null and nothing was written.
        /// </summary>
        private bool IArrangementPropertyInfoOutput(PropertyInfo pi, object resultObj)
        {
            IArrangement value = (IArrangement)pi.GetValue(resultObj);
            PropertyInfo[] pis = value?.GetType().GetProperties();
            if (pis != null)
            {
                sb.AppendLine();

                StartRegion("Arrangement");
                foreach (PropertyInfo _pi in pis)
                {
                    PropertyInfoOutput(_pi, value, string.Format("results." + "Arrangement"));
                }
                EndRegion();
            }
            return true;
        }

        /// <summary>
        /// Writes the asserts for a perimeter's section list. Each element is addressed through a
        /// cast to its section interface, so the generated code can reach members that ISection
        /// does not expose.
        /// </summary>
        private bool SectionsPropertyInfoOutput(PropertyInfo pi, object resultObj, string resultText)
        {
            #region Exclude Properties
            if (m_propertyFilterOut.Contains(pi.Name))
            {
                return true;
            }
            #endregion
            // This direct cast requires the property's runtime value to be a List<ISection>.
            List<ISection> list = (List<ISection>)pi.GetValue(resultObj);
            string postFix = string.Empty;
            for (int index = 0; index < list.Count; index++)
            {
                if (list[index] is IArcSection)
                {
                    // For example, with resultText results.Perimeter the arc at index 2 gets the
                    // prefix ((IArcSection)results.Perimeter.Sections[2]), and its properties are
                    // asserted below it.
                    postFix = string.Format("((IArcSection){0}.Sections[{1}])", resultText, index);
                }
                else if (list[index] is ILineSection)
                {
                    postFix = string.Format("((ILineSection){0}.Sections[{1}])", resultText, index);
                }
                PropertyInfo[] pis = list[index]?.GetType().GetProperties().OrderBy(n => n.Name).ToArray();
                foreach (PropertyInfo _pi in pis)
                {
                    PropertyInfoOutput(_pi, list[index], postFix);
                }

                // A blank line separates consecutive sections, but none follows the last one.
                if (index < list.Count - 1)
                {
                    sb.AppendLine();
                }
            }
            return true;
        }

        /// <summary>
        /// Regions are indented twelve spaces, the same as the assert lines, and followed by a
        /// blank line. Regions nest as the reflection walk goes into nested objects, so every
        /// StartRegion needs a matching EndRegion.
        /// </summary>
        protected void StartRegion(string regionDescription)
        {
            sb.AppendLine("            #region " + regionDescription);
            sb.AppendLine();
        }

        /// <summary>
        /// With the default argument a blank line follows #endregion. None of the calls shown here
        /// passes false.
        /// </summary>
        protected void EndRegion(bool appandLineToEnd = true)
        {
            sb.AppendLine();
            sb.AppendLine("            #endregion");
            if(appandLineToEnd)
            {
                sb.AppendLine();
            }
        }

        /// <summary>
        /// Adds the enum type name in front of every run of two or more letters or digits. For
        /// example, "First, Second" with EColumnEdge becomes "EColumnEdge.First,
        /// EColumnEdge.Second". Tokens of a single character are left without the prefix.
        /// </summary>
        protected string InsertEnumName(string value, string enumValue)
        {
            foreach (object obj in Regex.Matches(value, "([a-zA-Z0-9]{2,})"))
            {
                // string.Replace changes every occurrence of the matched text in the current
                // value, not only the position where the regex found it.
                value = value.Replace(obj.ToString(), string.Format("{0}.{1}", enumValue, obj));
            }
            return value;
         }
    }
}
