/*
 * Turns a punching shear calculation result into a formatted Document built from one Paragraph of
 * styled spans. CreateDocument looks at the runtime type of the result and hands it to one of
 * three builders, one per results interface. Each builder appends values, comparison rows and
 * status messages from top to bottom, so the order of calls is the order the reader sees. Values
 * are rendered in the units held by the four shared static fields, and variables are printed
 * through the AddVarname… extension helpers, which emit a name span, a subscript index span and
 * then a value or a comparison. In the ACI318 and AS3600 builders, GetCompareSign derives each
 * relational sign from the actual numbers, while the EC2 builder writes fixed signs chosen by its
 * own branches.
 */
using FentaVan.Documents.Extensions;
using FentaVan.Documents.Model;
using FentaVan.Extensions;
using FentaVan.Formula;
using SellaVia.Measurement;
using RalroTia.Contracts;
using RalroTia.Contracts.Results;
using RalroTia.Services;
using RalroTia.Validation;
using RalroTia.Windows.ViewModels.Ressources;
using System;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Linq;

namespace RalroTia.Windows.ViewModels.Result
{
    /// <summary>
    /// Defines a class that create text document from the calculation result.
    /// </summary>
    public static class DocumentFactory
    {
        /// <summary>
        /// Defines the <see cref="MeasurementUnit{Distributedload}"/> for distributed loads.
        /// </summary>
        internal static MeasurementUnit<Distributedload> _distributetedLoadUnit = Distributedload.MPa;

        /// <summary>
        /// Defines the <see cref="MeasurementUnit{Linear}"/> for lengths.
        /// </summary>
        internal static MeasurementUnit<Linear> _linearUnit = Linear.mm;

        /// <summary>
        /// Defines the <see cref="MeasurementUnit{Pointload}"/> for point loads.
        /// </summary>
        internal static MeasurementUnit<Pointload> _pointloadUnit = Pointload.kN;

        /// <summary>
        /// Defines the <see cref="MeasurementUnit{PointMoment}"/> for point moments.
        /// </summary>
        internal static MeasurementUnit<PointMoment> _pointmomentUnit = PointMoment.kNm;

        /// <summary>
        /// Creates a <see cref="Document"/> for the specified <see cref="IResults"/>.
        /// </summary>
        /// <param name="result">The <see cref="IResults"/> that holds the calculation result.</param>
        /// <param name="serviceProvider">The <see cref="IServiceProvider"/> that holds services.</param>
        /// <returns>The created <see cref="Document"/>.</returns>
        internal static Document CreateDocument(IResults result, IServiceProvider serviceProvider)
        {
            // A null result yields a null Document rather than an exception, so callers must
            // handle null.
            if (result == null) { return null; }

            // The tests run in this order, so a result whose runtime type implements more than one
            // of these interfaces goes to the first match: EC2, then AS3600, then ACI318.
            // IsAssignableFrom on the runtime type answers the same as an is test on the object.
            if (typeof(IEC2Results).IsAssignableFrom(result.GetType())) { return CreateEc2Result((IEC2Results)result, serviceProvider); }
            else if (typeof(IAS3600Results).IsAssignableFrom(result.GetType())) { return CreateAS3600Result((IAS3600Results)result, serviceProvider); }
            else if (typeof(IACI318Results).IsAssignableFrom(result.GetType())) { return CreateACI318Result((IACI318Results)result, serviceProvider);}  
            // Any other result type also gives null; there is no default builder.
            return null;
        }

        /// <summary>
        /// Builds the ACI318 report. It starts with b0, the load, both moments and vu compared with
        /// ϕvc. Then IsShearreinforcement_necessary picks one of two branches. The false branch
        /// prints a status line and ends. The true branch adds ϕvc,max and stops after any error
        /// message; without an error it lists the rails and the outer perimeter check.
        /// </summary>
        internal static Document CreateACI318Result(IACI318Results result, IServiceProvider serviceProvider)
        {
            // Every helper appends to the end of this single paragraph, so statement order is
            // display order.
            Paragraph paragraph = new Paragraph();

            // Each call writes one row: name, subscript index, " = ", then the value. Here the
            // name is b with index 0, and the perimeter is shown in the shared length unit.
            paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "b", Index = "0" }, result.b0.ToString(_linearUnit, true));
            paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "V", Index = "u" }, result.Vu.ToString(_pointloadUnit, true));
            paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "M", Index = "sx" }, result.Ms_x.ToString(_pointmomentUnit, true));
            paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "M", Index = "sy" }, result.Ms_y.ToString(_pointmomentUnit, true));
            // Stresses go through ToFormatString with the distributed-load unit, whereas the
            // length, load and moments above use ToString.
            paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "v", Index = "u" }, result.vu.ToFormatString(_distributetedLoadUnit, true));
            paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "\u03D5v", Index = "c" }, result.phi_x_vc.ToFormatString(_distributetedLoadUnit, true));
            // The sign comes from the numbers. With vu = 0.85 and ϕvc = 0.92, both read in the
            // same unit, GetCompareSign returns "<" and the bold italic row reads vu < ϕvc.
            paragraph.AddVarnameCompareExpression(new VarnameOperand { Name = "v", Index = "u" },
                                                  new VarnameOperand { Name = "\u03D5v", Index = "c" },
                                                  GetCompareSign(result.vu.Value(_distributetedLoadUnit), result.phi_x_vc.Value(_distributetedLoadUnit)));

            // This branch and the one at the next if test the same bool flag, so exactly one of
            // them runs.
            if (result.IsShearreinforcement_necessary == false)
            {
                // The no-reinforcement sentence appears only without an error. With an error, the
                // reader sees just the blank line and the red message below.
                if (result.ErrorID == EErrorID.None)
                {
                    paragraph.AddLine("No punching shear reinforcement required. Slab shear capacity at critical shear perimeter, b0, is adequate without punching shear reinforcment");
                }
                paragraph.AddLine();
                // Specific codes map to specific red sentences. Any other non-None code falls to
                // the generic failure text, and None reaches the final else, which adds the green
                // finished line. A clean result therefore shows both the sentence above and the
                // green line.
                if (result.ErrorID == EErrorID.ACI318_Arrangement_not_found)
                {
                    paragraph.AddLine("No arrangement found, it is recommended to increase the slab thickness.", Color.Red, true);
                }
                else if (result.ErrorID == EErrorID.ACI318_vu_out_GT_Phi_x_vc_out)
                {
                    paragraph.AddLine("The tension at the outer perimeter is greater than the maximal allowed tension", Color.Red, true);
                }
                else if (result.ErrorID == EErrorID.ACI318_vu_GT_vmax)
                {
                    paragraph.AddLine("The design load is larger than the maximal possible punching strength. Please increase the slab thickness or the column size.", Color.Red, true);
                }
                else if (result.ErrorID == EErrorID.ACI318_NoLength_lx1)
                {
                    paragraph.AddLine("lx1 = 0 : No punching shear verification can be performed. Please consider this situation as one-way shear.", Color.Red, true);
                }
                else if (result.ErrorID == EErrorID.ACI318_NoLength_ly1)
                {
                    paragraph.AddLine("ly1 = 0 : No punching shear verification can be performed. Please consider this situation as one-way shear.", Color.Red, true);
                }
                else if (result.ErrorID != EErrorID.None)
                {
                    paragraph.AddLine(ResultRessources.CalulationFailed, Color.Red, true);
                }
                else
                {
                    paragraph.AddLine(ResultRessources.DesignFinished, Color.Green, true);
                }
            }

            // Reinforcement branch: prints the range ϕvc, vu, ϕvc,max and then either an error or
            // the designed arrangement.
            if (result.IsShearreinforcement_necessary)
            {
                paragraph.AddLine();
                paragraph.AddLine();


                // ϕvc,max is shown only in this branch because the chain below uses it as the
                // upper bound.
                paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "\u03D5v", Index = "c,max" }, result.phi_x_vcMax.ToFormatString(_distributetedLoadUnit, true));
                // Both signs are computed. For example, ϕvc = 0.92, vu = 1.10 and ϕvc,max = 1.40
                // give "<" and "<", so the row reads ϕvc < vu < ϕvc,max.
                paragraph.AddVarnameCompareExpression(new VarnameOperand { Name = "\u03D5v", Index = "c" },
                                                      new VarnameOperand { Name = "v", Index = "u" },
                                                      new VarnameOperand { Name = "\u03D5v", Index = "c,max" },
                                                      GetCompareSign(result.phi_x_vc.Value(_distributetedLoadUnit), result.vu.Value(_distributetedLoadUnit)),
                                                      GetCompareSign(result.vu.Value(_distributetedLoadUnit), result.phi_x_vcMax.Value(_distributetedLoadUnit)));
                paragraph.AddLine("Punching shear reinforcement is required. Slab shear capacity at critical shear perimeter, b0, is inadequate without punching shear reinforcment");
                paragraph.AddLine();

                // Same code-to-message mapping as in the other branch, but with no green else,
                // because success is reported at the end of this branch instead.
                if (result.ErrorID == EErrorID.ACI318_Arrangement_not_found)
                {
                    paragraph.AddLine("No arrangement found, it is recommended to increase the slab thickness.", Color.Red, true);
                }
                else if (result.ErrorID == EErrorID.ACI318_vu_out_GT_Phi_x_vc_out)
                {
                    paragraph.AddLine("The tension at the outer perimeter is greater than the maximal allowed tension", Color.Red, true);
                }
                else if (result.ErrorID == EErrorID.ACI318_vu_GT_vmax)
                {
                    paragraph.AddLine("The design load is larger than the maximal possible punching strength. Please increase the slab thickness or the column size.", Color.Red, true);
                }
                else if (result.ErrorID == EErrorID.ACI318_NoLength_lx1)
                {
                    paragraph.AddLine("lx1 = 0 : No punching shear verification can be performed. Please consider this situation as one-way shear.", Color.Red, true);
                }
                else if (result.ErrorID == EErrorID.ACI318_NoLength_ly1)
                {
                    paragraph.AddLine("ly1 = 0 : No punching shear verification can be performed. Please consider this situation as one-way shear.", Color.Red, true);
                }
                else if (result.ErrorID != EErrorID.None)
                {
                    paragraph.AddLine(ResultRessources.CalulationFailed, Color.Red, true);
                }
                // Any error returns here, so no arrangement, outer perimeter check or green line
                // ever follows an error message.
                if (result.ErrorID != EErrorID.None)
                {
                    return new Document(paragraph);
                }
                paragraph.AddLine();
                paragraph.AddLine();

                // The rail block is written only when Arrangement and its Rails are set. It then
                // walks MainRails, one bold line per entry, such as "4 No. " followed by the
                // entry's SystemReference.
                if (result != null && result.Arrangement != null)
                {
                    if (result != null && result.Arrangement.Rails != null)
                    {
                        paragraph.AddLine($"{ResultRessources.DesignSolution}: ", Color.Black, true);
                        foreach (var rails in result.MainRails)
                        {
                            paragraph.AddLine($"{rails.RailCount} No. {rails.SystemReference}", Color.Black, true);
                        }
                        paragraph.AddLine();

                        // This label is assembled from raw spans because the helpers place a
                        // single subscript after a name, whereas this one needs subscripts c and s
                        // inside ϕ(…). It prints ϕ(vc+vs) = value.
                        paragraph.Elements.Add(new DocumentSpan { Text = "ϕ(v" });
                        paragraph.Elements.Add(new DocumentSpan { Text = "c", IsSubscript = true, FontSize = 18 });
                        paragraph.Elements.Add(new DocumentSpan { Text = "+v" });
                        paragraph.Elements.Add(new DocumentSpan { Text = "s", IsSubscript = true, FontSize = 18 });
                        paragraph.Elements.Add(new DocumentSpan { Text = ") = " });
                        paragraph.AddLine(result.phi_x_vc_Add_vs.ToFormatString(_distributetedLoadUnit, true));

                        // Bold copy of the same label, preceded by vu and the sign GetCompareSign
                        // returns for vu against ϕ(vc+vs). The row is closed by the empty AddLine
                        // calls below.
                        paragraph.Elements.Add(new DocumentSpan { Text = "v", IsBold = true });
                        paragraph.Elements.Add(new DocumentSpan { Text = "u", IsSubscript = true, FontSize = 18, IsBold = true });
                        paragraph.Elements.Add(new DocumentSpan { Text = GetCompareSign(result.vu.Value(_distributetedLoadUnit), result.phi_x_vc_Add_vs.Value(_distributetedLoadUnit)), IsBold = true });
                        paragraph.Elements.Add(new DocumentSpan { Text = "ϕ(v", IsBold = true });
                        paragraph.Elements.Add(new DocumentSpan { Text = "c", IsSubscript = true, FontSize = 18, IsBold = true });
                        paragraph.Elements.Add(new DocumentSpan { Text = "+v", IsBold = true });
                        paragraph.Elements.Add(new DocumentSpan { Text = "s", IsSubscript = true, FontSize = 18, IsBold = true });
                        paragraph.Elements.Add(new DocumentSpan { Text = ")", IsBold = true });

                        paragraph.AddLine();
                        paragraph.AddLine();
                        paragraph.AddLine();
                        // Outer perimeter check built from the provided values: b0,out, the stress
                        // vu,out, its capacity ϕvc,out, and the computed sign between the last
                        // two.
                        paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "b", Index = "0,out" }, result.u_out_prov.ToString(_linearUnit, true));
                        paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "v", Index = "u,out" }, result.vu_out.ToFormatString(_distributetedLoadUnit, true));
                        paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "ϕv", Index = "c,out" }, result.phi_x_vc_out.ToFormatString(_distributetedLoadUnit, true));
                        paragraph.AddVarnameCompareExpression(new VarnameOperand { Name = "v", Index = "u,out" },
                                                              new VarnameOperand { Name = "ϕv", Index = "c,out" },
                                                              GetCompareSign(result.vu_out.Value(_distributetedLoadUnit), result.phi_x_vc_out.Value(_distributetedLoadUnit)));
                        paragraph.AddLine();
                        paragraph.AddLine();
                    }
                }


                // Only error-free results reach this point, so a completed design ends with the
                // green line.
                if (result.ErrorID == EErrorID.None)
                {
                    paragraph.AddLine(ResultRessources.DesignFinished, Color.Green, true);
                }
            }

            return new Document(paragraph);
        }

        /// <summary>
        /// Builds the AS3600 report. It starts with u, V*, both moments (with text prefixes taken
        /// from resources), ϕVu0, ax, ay and the directional strengths ϕVu,x and ϕVu,y. V* is then
        /// compared with both strengths. The reinforcement branch adds the bound ϕV,max, the outer
        /// perimeter strengths and the rails. Validation states are appended at the end unless that
        /// branch returned early on an error.
        /// </summary>
        internal static Document CreateAS3600Result(IAS3600Results result, IServiceProvider serviceProvider)
        {
            Paragraph paragraph = new Paragraph();

            paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "u", Index = "" }, result.u1.ToString(_linearUnit, true));
            paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "V", Index = "*" }, result.VStar.ToString(_pointloadUnit, true));
            // Three-argument overload: the resource text comes first, so the row reads prefix, M*,
            // subscript v,x, " = ", then the value.
            paragraph.AddVarnameEqualsExpression(FormulasRessources.Formula_Moment_about_x_axis,
                                                 new VarnameOperand { Name = "M*", Index = "v,x" },
                                                 result.MStar_v_x.ToString(_pointmomentUnit, true));
            paragraph.AddVarnameEqualsExpression(FormulasRessources.Formula_Moment_about_y_axis,
                                                 new VarnameOperand { Name = "M*", Index = "v,y" },
                                                 result.MStar_v_y.ToString(_pointmomentUnit, true));
            paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "ϕV", Index = "u0" }, result.Phi_x_Vu0.ToFormatString(_pointloadUnit, true));
            paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "a", Index = "x" }, result.ax.ToString(_linearUnit, true));
            paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "a", Index = "y" }, result.ay.ToString(_linearUnit, true));
            paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "ϕV", Index = "u,x" }, result.Phi_x_Vu_x.ToFormatString(_pointloadUnit, true));
            paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "ϕV", Index = "u,y" }, result.Phi_x_Vu_y.ToFormatString(_pointloadUnit, true));

            if (result.IsShearreinforcement_necessary == false)
            {
                // Combined form: V* is compared with ϕVu,x and with ϕVu,y, and the two parts are
                // joined by the Operator_And resource text. For example, V* = 300, ϕVu,x = 350 and
                // ϕVu,y = 320 give "<" for both.
                paragraph.AddVarnameCompareExpression(new VarnameOperand { Name = "V", Index = "*" },
                                                      new VarnameOperand { Name = "ϕV", Index = "u,x" },
                                                      new VarnameOperand { Name = "ϕV", Index = "u,y" },
                                                      GetCompareSign(result.VStar.Value(_pointloadUnit), result.Phi_x_Vu_x.Value(_pointloadUnit)),
                                                      GetCompareSign(result.VStar.Value(_pointloadUnit), result.Phi_x_Vu_y.Value(_pointloadUnit)),
                                                      FormulasRessources.Operator_And);

                // Unlike the ACI318 builder, this sentence is written whatever the ErrorID, and
                // any error message follows it.
                paragraph.AddLine("No punching shear reinforcement required. Slab shear capacity at critical shear perimeter, u, is adequate without punching shear reinforcment");
                paragraph.AddLine();

                // A code with no specific text gets the generic failure line; None gets the green
                // finished line.
                if (result.ErrorID == EErrorID.AS3600_Arrangement_not_found)
                {
                    paragraph.AddLine("No arrangement found, it is recommended to increase the slab thickness.", Color.Red, true);
                }
                else if (result.ErrorID == EErrorID.AS3600_VEd_GT_Phi_x_Vu0_out)
                {
                    paragraph.AddLine("The tension at the outer perimeter is greater than the maximal allowed tension", Color.Red, true);
                }
                else if (result.ErrorID == EErrorID.AS3600_V_GT_PhiVu_max)
                {
                    paragraph.AddLine("The design load is larger than the maximal possible punching strength. Please increase the slab thickness or the column size.", Color.Red, true);
                }
                else if (result.ErrorID != EErrorID.None)
                {
                    paragraph.AddLine(ResultRessources.CalulationFailed, Color.Red, true);
                }
                else if (result.ErrorID == EErrorID.None)
                {
                    paragraph.AddLine(ResultRessources.DesignFinished, Color.Green, true);
                }
            }

            if (result.IsShearreinforcement_necessary)
            {
                // Same double comparison as the other branch, repeated so that it precedes the
                // bound check below.
                paragraph.AddVarnameCompareExpression(new VarnameOperand { Name = "V", Index = "*" },
                                                      new VarnameOperand { Name = "ϕV", Index = "u,x" },
                                                      new VarnameOperand { Name = "ϕV", Index = "u,y" },
                                                GetCompareSign(result.VStar.Value(_pointloadUnit), result.Phi_x_Vu_x.Value(_pointloadUnit)),
                                                GetCompareSign(result.VStar.Value(_pointloadUnit), result.Phi_x_Vu_y.Value(_pointloadUnit)),
                                                FormulasRessources.Operator_And);
                paragraph.AddLine();
                paragraph.AddLine();
                paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "ϕV", Index = "max" }, result.Phi_x_Vu_max.ToFormatString(_pointloadUnit, true));
                // The lower bound is labelled ϕVu, and its sign is computed from Phi_x_Vu_x. For
                // example, ϕVu,x = 280, V* = 300 and ϕV,max = 500 print ϕVu < V* < ϕVmax.
                paragraph.AddVarnameCompareExpression(new VarnameOperand { Name = "ϕV", Index = "u" }, new VarnameOperand { Name = "V", Index = "*" }, new VarnameOperand { Name = "ϕV", Index = "max" },
                                                      GetCompareSign(result.Phi_x_Vu_x.Value(_pointloadUnit), result.VStar.Value(_pointloadUnit)),
                                                      GetCompareSign(result.VStar.Value(_pointloadUnit), result.Phi_x_Vu_max.Value(_pointloadUnit)));
                paragraph.AddLine("Punching shear reinforcement is required. Slab shear capacity at critical shear perimeter, u, is inadequate without punching shear reinforcment");
                paragraph.AddLine();

                if (result.ErrorID == EErrorID.AS3600_Arrangement_not_found)
                {
                    paragraph.AddLine("No arrangement found, it is recommended to increase the slab thickness.", Color.Red, true);
                }
                else if (result.ErrorID == EErrorID.AS3600_VEd_GT_Phi_x_Vu0_out)
                {
                    paragraph.AddLine("The tension at the outer perimeter is greater than the maximal allowed tension", Color.Red, true);
                }
                else if (result.ErrorID == EErrorID.AS3600_V_GT_PhiVu_max)
                {
                    paragraph.AddLine("The design load is larger than the maximal possible punching strength. Please increase the slab thickness or the column size.", Color.Red, true);
                }
                else if (result.ErrorID != EErrorID.None)
                {
                    paragraph.AddLine(ResultRessources.CalulationFailed, Color.Red, true);
                }

                // Any error returns here, which skips the peripheral line, the outer strengths,
                // the rails and the validation state loop at the end.
                if (result.ErrorID != EErrorID.None)
                {
                    return new Document(paragraph);
                }
                paragraph.AddLine();
                // SolutionFoundAtPeripheralLine is interpolated with its default string form.
                paragraph.AddLine($"Solution found at peripheral line = {result.SolutionFoundAtPeripheralLine}");
                paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "u", Index = "out" }, result.u_out_prov.ToString(_linearUnit, true));
                paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "ϕV", Index = "u,out,x" }, result.Phi_x_Vu_outx.ToFormatString(_pointloadUnit, true));
                paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "ϕV", Index = "u,out,y" }, result.Phi_x_Vu_outy.ToFormatString(_pointloadUnit, true));

                paragraph.AddLine();
                paragraph.AddLine();

                // Rails are listed only when Arrangement and its Rails are set; the loop itself
                // walks MainRails.
                if (result != null && result.Arrangement != null)
                {
                    if (result != null && result.Arrangement.Rails != null)
                    {
                        paragraph.AddLine($"{ResultRessources.DesignSolution}: ", Color.Black, true);
                        foreach (var rails in result.MainRails)
                        {
                            paragraph.AddLine($"{rails.RailCount} No. {rails.SystemReference}", Color.Black, true);
                        }
                        paragraph.AddLine();
                    }
                }



                paragraph.AddLine();
                // Only error-free results get here, so this adds the green line.
                if (result.ErrorID == EErrorID.None)
                {
                    paragraph.AddLine(ResultRessources.DesignFinished, Color.Green, true);
                }
            }

            // These validation states are checked only when the method was not left early. Only
            // AS3600_NumberOfStud_Greater_12 (more studs on a rail than are made) prints text;
            // other errors add just a blank line.
            foreach (IValidationState validationState in result.ValidationStates)
            {
                // ClassifyAs converts each state's ErrorId to EErrorID for both tests. States that
                // map to None add nothing at all.
                if (validationState.ErrorId.ClassifyAs<EErrorID>() != EErrorID.None)
                {
                    paragraph.AddLine();
                    if (validationState.ErrorId.ClassifyAs<EErrorID>() == EErrorID.AS3600_NumberOfStud_Greater_12)
                    {
                        paragraph.AddLine("This design exceeds normal manufacturing limits. Please speak to Meldator.", Color.Red, true);
                    }
                }
            }

            return new Document(paragraph);
        }

        /// <summary>
        /// Builds the EC2 report as a sequence of gates. First u0 is tested. Then vEd,0 is compared
        /// with vRd,max. Finally vEd,1 is compared with vRd,c and vRd,c,max. Only the band vRd,c
        /// &lt; vEd,1 ≤ vRd,c,max leads to the perimeters, vRd,cs and the rails. The comparison
        /// signs here are fixed strings picked by the branches and do not come from GetCompareSign.
        /// </summary>
        internal static Document CreateEc2Result(IEC2Results result, IServiceProvider serviceProvider)
        {
            Paragraph paragraph = new Paragraph();

            paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "u", Index = "0" }, result.u0.ToString(_linearUnit, true));



            // With u0 = 0 the method returns at once, which also skips the stud diameter and
            // validation state block at the end.
            if (result.ErrorID == EErrorID.EC2_u0_EQ_0)
            {
                paragraph.AddLine();
                paragraph.AddLine("Calculation failed because u0 = 0. Please reconsider the location and size of the opening(s).", Color.Red, true);
                return new Document(paragraph);
            }
            else
            {

                paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "u", Index = "1" }, result.u1.ToString(_linearUnit, true));
                // These stresses use ToString with the "0.##" pattern, which in .NET custom
                // numeric formatting keeps at most two decimals: 0.456 becomes 0.46 and 3.0
                // becomes 3.
                paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "V", Index = "Ed,0" }, result.vEd0.ToString(_distributetedLoadUnit, "0.##", true));
                paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "V", Index = "Rd,0, max" }, result.vRd_max.ToString(_distributetedLoadUnit, "0.##", true));

                // The two ifs use > and <=, so for ordinary numbers exactly one runs. For example,
                // vEd,0 = 5.2 with vRd,max = 4.8 takes this stopping branch, and 4.0 takes the
                // next one.
                if (result.vEd0.Value(_distributetedLoadUnit) > result.vRd_max.Value(_distributetedLoadUnit))
                {
                    paragraph.AddVarnameCompareExpression(new VarnameOperand { Name = "V", Index = "Ed,0" }, new VarnameOperand { Name = "V", Index = "Rd,0,max" }, ">");
                    // The resource is a format string filled with d_VEd0_EQ_VRd0max in mm and
                    // beta_x_VEd_VEd0_EQ_VRd0max in kN. These are fixed units, independent of the
                    // shared fields. If the resource uses a placeholder index above {1},
                    // string.Format throws FormatException.
                    paragraph.AddLine(string.Format(ResultRessources.SlabShearCapacityIsInadequate, result.d_VEd0_EQ_VRd0max.Value(Linear.mm), result.beta_x_VEd_VEd0_EQ_VRd0max.Value(Pointload.kN)));
                    paragraph.AddLine();
                    paragraph.AddLine(ResultRessources.DesignStopped, Color.Red, true);
                }

                if (result.vEd0.Value(_distributetedLoadUnit) <= result.vRd_max.Value(_distributetedLoadUnit))
                {
                    paragraph.AddVarnameCompareExpression(new VarnameOperand { Name = "V", Index = "Ed,0" }, new VarnameOperand { Name = "V", Index = "Rd,0,max" }, "≤");
                    paragraph.AddLine(ResultRessources.SlabShearCapacityIsAdequate);
                    paragraph.AddLine();
                    paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "V", Index = "Ed,1"}, result.vEd1.ToString(_distributetedLoadUnit, "0.##", true));
                    paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "V", Index = "Rd,c" }, result.vRdc.ToString(_distributetedLoadUnit, "0.##", true));
                    paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "V", Index = "Rd,c,max" }, result.vRdc_max.ToString(_distributetedLoadUnit, "0.##", true));

                    // Three outcomes for vEd,1: at most vRd,c needs no reinforcement, above
                    // vRd,c,max stops the design, and anything between needs reinforcement. With
                    // vRd,c = 0.6 and vRd,c,max = 1.2: 0.5 finishes, 1.5 stops, and 0.9 goes to
                    // the last branch.
                    if (result.vEd1.Value(_distributetedLoadUnit) <= result.vRdc.Value(_distributetedLoadUnit))
                    {
                        paragraph.AddVarnameCompareExpression(new VarnameOperand { Name = "V", Index = "Ed,1" }, new VarnameOperand { Name = "V", Index = "Rd,c" }, "≤");
                        paragraph.AddLine(ResultRessources.NoPunchingShearReinforcementRequired);
                        paragraph.AddLine();
                        paragraph.AddLine(ResultRessources.DesignFinished, Color.Green, true);
                    }
                    else if (result.vRdc_max.Value(_distributetedLoadUnit) < result.vEd1.Value(_distributetedLoadUnit))
                    {
                        paragraph.AddVarnameCompareExpression(new VarnameOperand { Name = "V", Index = "Rd,c,max" }, new VarnameOperand { Name = "V", Index = "Ed,1" }, "<");
                        // Four arguments fill this resource: RohL_VEd_EQ_VRdmax and
                        // Concrete_VEd_EQ_VRdmax as they are, then SigmaCp in MPa and the beta_x
                        // load in kN, again in fixed units.
                        paragraph.AddLine(string.Format(ResultRessources.AppliedPunchingShearExceedsMaximumPunchingShearResistance, result.RohL_VEd_EQ_VRdmax, result.Concrete_VEd_EQ_VRdmax, result.SigmaCp_VEd_EQ_VRdmax.Value(Distributedload.MPa), result.beta_x_VEd_VEd_EQ_VRdmax.Value(Pointload.kN)));
                        paragraph.AddLine();
                        paragraph.AddLine(ResultRessources.DesignStopped, Color.Red, true);
                    }
                    else
                    {
                        // Fixed signs are valid here because the two tests above have already
                        // established vRd,c < vEd,1 ≤ vRd,c,max.
                        paragraph.AddVarnameCompareExpression(new VarnameOperand { Name = "V", Index = "Rd,c" }, new VarnameOperand { Name = "V", Index = "Ed,1" }, new VarnameOperand { Name = "V", Index = "Rd,c,max" }, "<", "≤");
                        paragraph.AddLine(ResultRessources.PunchingShearReinforcementIsRequired);
                        paragraph.AddLine();
                        paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "u", Index = "out,req" }, result.u_out_req.ToString(_linearUnit, "0.##", true));
                        paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "u", Index = "out,prov" }, result.u_out_prov.ToString(_linearUnit, "0.##", true));
                        paragraph.AddVarnameEqualsExpression(new VarnameOperand { Name = "V", Index = "Rd,cs" }, result.vRd_cs.ToString(_distributetedLoadUnit, "0.##", true));
                        paragraph.AddLine();
                        IValueProviderService valueProviderService = serviceProvider.GetService<IValueProviderService>();
                        // Rails are listed only when MainRails and Arrangement are both set.
                        // Secondary and constructive rails follow only when their own collection
                        // is non-null, so a null collection just adds no lines.
                        if (result != null && result.MainRails != null)
                        {
                            if (result != null && result.Arrangement != null)
                            {
                                paragraph.AddLine($"{ResultRessources.DesignSolution}: ", Color.Black, true);
                                foreach (var rails in result.MainRails)
                                {
                                    paragraph.AddLine($"{"main rails"}: {rails.RailCount} No. {rails.SystemReference}", Color.Black, true);
                                }
                                if (result.SecondaryRails != null)
                                {
                                    foreach (var rails in result.SecondaryRails)
                                    {
                                        paragraph.AddLine($"{"secondary rails"}: {rails.RailCount} No. {rails.SystemReference}", Color.Black, true);
                                    }
                                }
                                if (result.ConstructiveRails != null)
                                {
                                    foreach (var rails in result.ConstructiveRails)
                                    {
                                        // Constructive rails are printed under the label
                                        // distribution rails.
                                        paragraph.AddLine($"{"distribution rails"}: {rails.RailCount} No. {rails.SystemReference}", Color.Black, true);
                                    }
                                }
                                paragraph.AddLine();
                            }
                        }

                        paragraph.AddLine();
                        // Two groups of codes get their own red message first. Then any non-None
                        // ErrorID, these included, also gets the generic failure line, so those
                        // cases show two red lines.
                        if (result.ErrorID == EErrorID.EC2_u_out_prov_LT_out_req)
                        {
                            paragraph.AddLine(ResultRessources.ProvidedOuterPerimeterIsSmallerThanTheRequiredOuterPerimeter, Color.Red, true);
                            paragraph.AddLine();
                        }
                        else if ((result.ErrorID == EErrorID.EC2_StudSpacingBelowRequired_ManufacturingLimit) ||
                            (result.ErrorID == EErrorID.EC2_StudHeightAboveRequired_ManufacturingLimit))
                        {
                            paragraph.AddLine(ResultRessources.TheRequiredStudLengthIsBeyondNormalMeldatorManufacturingCapabilitiesPleaseContactMeldatorForMoreInformation, Color.Red, true);
                            paragraph.AddLine();
                        }

                        if (result.ErrorID != EErrorID.None)
                        {
                            paragraph.AddLine(ResultRessources.CalulationFailed, Color.Red, true);
                        }
                        else if (result.ErrorID == EErrorID.None)
                        {
                            paragraph.AddLine(ResultRessources.DesignFinished, Color.Green, true);
                        }
                    }
                }
            }

            // Runs on every path that did not return at u0 = 0, including stopped designs. With
            // this stud diameter code, the red sentence replaces the validation state loop, so no
            // validation messages are added.
            if (result.ErrorID == EErrorID.Arrangement_no_design_proof_possible_with_diameter_smaller_25mm)
            {
                paragraph.AddLine();
                paragraph.AddLine("The required stud diameter is beyond normal Meldator manufacturing capabilities. Please contact Meldator for more information.", Color.Red, true);
            }
            else
            {
                foreach (IValidationState validationState in result.ValidationStates)
                {
                    // Each non-None state adds a blank line; only the stud length manufacturing
                    // code also adds a red sentence.
                    if (validationState.ErrorId.ClassifyAs<EErrorID>() != EErrorID.None)
                    {
                        paragraph.AddLine();
                        if (validationState.ErrorId.ClassifyAs<EErrorID>() == EErrorID.The_required_stud_length_cannot_be_manufactured_by_Meldator_within_the_UK)
                        {
                            paragraph.AddLine("The required stud length cannot be manufactured by Meldator within the UK but may be possible at a Meldator facility outside of the UK. Please contact Meldator for more information: info@manufacturer.example", Color.Red, true);
                        }
                    }
                }
            }

            return new Document(paragraph);
        }

        /// <summary>
        /// Adds an Expression to the paragraph that is designed like Varname and value expression.
        /// <para>
        /// E.g.: d = 100.0 mm 
        /// </para>
        /// </summary>
        internal static void AddVarnameEqualsExpression(this Paragraph paragraph, VarnameOperand operand, string value)
        {
            // Both checks run before any span is appended, so if either throws, the paragraph is
            // left unchanged. value is not checked.
            paragraph.ThrowIfNull(nameof(paragraph));
            operand.ThrowIfNull(nameof(operand));

            // Writes the name, the subscript index and " = ", and then the value ends the row
            // through AddLine. For u with index 0 and "1200 mm", the row reads u, subscript 0, " =
            // 1200 mm".
            paragraph.Elements.Add(new DocumentSpan { Text = operand.Name });
            paragraph.Elements.Add(new DocumentSpan { Text = operand.Index, IsSubscript = true, FontSize = 18 });
            paragraph.Elements.Add(new DocumentSpan { Text = " = " });
            paragraph.AddLine(value);
        }

        /// <summary>
        /// Adds an Expression to the paragraph that is designed like Varname and value expression.
        /// <para>
        /// E.g.: d = 100.0 mm 
        /// </para>
        /// </summary>
        internal static void AddVarnameEqualsExpression(this Paragraph paragraph, string preText, VarnameOperand operand, string value)
        {
            paragraph.ThrowIfNull(nameof(paragraph));
            operand.ThrowIfNull(nameof(operand));

            // A single space follows preText. For example, prefix "Text" with M* and index v,x
            // renders "Text M*" with subscript v,x, then " = value".
            paragraph.Elements.Add(new DocumentSpan { Text = preText + " " });
            paragraph.Elements.Add(new DocumentSpan { Text = operand.Name });
            paragraph.Elements.Add(new DocumentSpan { Text = operand.Index, IsSubscript = true, FontSize = 18 });
            paragraph.Elements.Add(new DocumentSpan { Text = " = " });
            paragraph.AddLine(value);
        }

        /// <summary>
        /// Adds an Expression to the paragraph that is designed like Varname and value expression.
        /// <para>
        /// E.g.: d = 100.0 mm 
        /// </para>
        /// </summary>
        internal static void AddVarnameEqualsExpression(this Paragraph paragraph, VarnameOperand operand1, string preText, VarnameOperand operand2, string value)
        {
            paragraph.ThrowIfNull(nameof(paragraph));
            operand1.ThrowIfNull(nameof(operand1));
            operand2.ThrowIfNull(nameof(operand2));

            // preText sits between the two operands with a space on each side. For example, a with
            // index 1, "and", b with index 2 renders a1 and b2 = value, with both indices as
            // subscripts.
            paragraph.Elements.Add(new DocumentSpan { Text = operand1.Name });
            paragraph.Elements.Add(new DocumentSpan { Text = operand1.Index, IsSubscript = true, FontSize = 18 });
            paragraph.Elements.Add(new DocumentSpan { Text = " " + preText + " " });
            paragraph.Elements.Add(new DocumentSpan { Text = operand2.Name });
            paragraph.Elements.Add(new DocumentSpan { Text = operand2.Index, IsSubscript = true, FontSize = 18 });
            paragraph.Elements.Add(new DocumentSpan { Text = " = " });
            paragraph.AddLine(value);
        }

        /// <summary>
        /// Adds an Expression to the paragraph that compares two variables.
        /// <para>
        /// E.g.: a &lt; b 
        /// </para>
        /// </summary>
        internal static void AddVarnameCompareExpression(this Paragraph paragraph, VarnameOperand operand1, VarnameOperand operand2, string compareSign)
        {
            paragraph.ThrowIfNull(nameof(paragraph));
            operand1.ThrowIfNull(nameof(operand1));
            operand2.ThrowIfNull(nameof(operand2));

            // Every span of a comparison is bold italic, which sets comparisons apart from the
            // plain value rows. The sign is padded with spaces, and an AddLine with no argument
            // ends the row.
            paragraph.Elements.Add(new DocumentSpan { Text = operand1.Name, IsItalic = true, IsBold = true });
            paragraph.Elements.Add(new DocumentSpan { Text = operand1.Index, IsSubscript = true, IsItalic = true, FontSize = 18, IsBold = true });
            paragraph.Elements.Add(new DocumentSpan { Text = " " + compareSign + " ", IsItalic = true, IsBold = true });
            paragraph.Elements.Add(new DocumentSpan { Text = operand2.Name, IsItalic = true, IsBold = true });
            paragraph.Elements.Add(new DocumentSpan
            { Text = operand2.Index, IsItalic = true, IsSubscript = true, FontSize = 18, IsBold = true });
            paragraph.AddLine();
        }

        /// <summary>
        /// Adds an Expression to the paragraph that compares three variables in a chain.
        /// <para>
        /// E.g.: a &lt; b &lt; c 
        /// </para>
        /// </summary>
        internal static void AddVarnameCompareExpression(this Paragraph paragraph, VarnameOperand operand1, VarnameOperand operand2, VarnameOperand operand3, string compareSign, string compareSign2)
        {
            paragraph.ThrowIfNull(nameof(paragraph));
            operand1.ThrowIfNull(nameof(operand1));
            operand2.ThrowIfNull(nameof(operand2));
            operand3.ThrowIfNull(nameof(operand3));

            // Chain layout: operand1, sign, operand2, sign2, operand3, for example vRd,c < vEd,1 ≤
            // vRd,c,max.
            paragraph.Elements.Add(new DocumentSpan { Text = operand1.Name, IsItalic = true, IsBold = true });
            paragraph.Elements.Add(new DocumentSpan { Text = operand1.Index, IsSubscript = true, IsItalic = true, FontSize = 18, IsBold = true });
            paragraph.Elements.Add(new DocumentSpan { Text = " " + compareSign + " ", IsItalic = true, IsBold = true });
            paragraph.Elements.Add(new DocumentSpan { Text = operand2.Name, IsItalic = true, IsBold = true });
            paragraph.Elements.Add(new DocumentSpan { Text = operand2.Index, IsItalic = true, IsSubscript = true, FontSize = 18, IsBold = true });
            paragraph.Elements.Add(new DocumentSpan { Text = " " + compareSign2 + " ", IsItalic = true, IsBold = true });
            paragraph.Elements.Add(new DocumentSpan { Text = operand3.Name, IsItalic = true, IsBold = true });
            paragraph.Elements.Add(new DocumentSpan
            { Text = operand3.Index, IsItalic = true, IsSubscript = true, FontSize = 18, IsBold = true });
            paragraph.AddLine();
        }

        /// <summary>
        /// Adds an Expression to the paragraph that compares the first variable with two others, joined by a combine sign.
        /// <para>
        /// E.g.: a &lt; b &amp; a &lt; c 
        /// </para>
        /// </summary>
        internal static void AddVarnameCompareExpression(this Paragraph paragraph, VarnameOperand operand1, VarnameOperand operand2, VarnameOperand operand3, string compareSign, string compareSign2, string combineSign)
        {
            paragraph.ThrowIfNull(nameof(paragraph));
            operand1.ThrowIfNull(nameof(operand1));
            operand2.ThrowIfNull(nameof(operand2));
            operand3.ThrowIfNull(nameof(operand3));

            // operand1 is written twice, once before each comparison, so the row reads operand1
            // sign operand2, then combineSign, then operand1 sign2 operand3.
            paragraph.Elements.Add(new DocumentSpan { Text = operand1.Name, IsItalic = true, IsBold = true });
            paragraph.Elements.Add(new DocumentSpan { Text = operand1.Index, IsSubscript = true, IsItalic = true, FontSize = 18, IsBold = true });
            paragraph.Elements.Add(new DocumentSpan { Text = " " + compareSign + " ", IsItalic = true, IsBold = true });
            paragraph.Elements.Add(new DocumentSpan { Text = operand2.Name, IsItalic = true, IsBold = true });
            paragraph.Elements.Add(new DocumentSpan { Text = operand2.Index, IsItalic = true, IsSubscript = true, FontSize = 18, IsBold = true });
            paragraph.Elements.Add(new DocumentSpan { Text = " " + combineSign + " ", IsItalic = true, IsBold = true });
            paragraph.Elements.Add(new DocumentSpan { Text = operand1.Name, IsItalic = true, IsBold = true });
            paragraph.Elements.Add(new DocumentSpan { Text = operand1.Index, IsSubscript = true, IsItalic = true, FontSize = 18, IsBold = true });
            paragraph.Elements.Add(new DocumentSpan { Text = " " + compareSign2 + " ", IsItalic = true, IsBold = true });
            paragraph.Elements.Add(new DocumentSpan { Text = operand3.Name, IsItalic = true, IsBold = true });
            paragraph.Elements.Add(new DocumentSpan
            { Text = operand3.Index, IsItalic = true, IsSubscript = true, FontSize = 18, IsBold = true });
            paragraph.AddLine();
        }

        /// <summary>
        /// Returns the relation of value1 to value2 as "&gt;", "&lt;" or "=". Equality is exact
        /// with no tolerance, so 0.1 + 0.2 against 0.3 gives "&gt;". If either value is NaN, all
        /// three tests are false and "?" is returned.
        /// </summary>
        private static string GetCompareSign(double value1, double value2)
        {
            if (value1 > value2) { return ">"; }
            if (value1 < value2) { return "<"; }
            if (value1 == value2) { return "="; }
            return "?";
        }
    }
}
