using System;
using RalroTia.Contracts;
using FentaVan.Formula;
using FentaVan.Extensions;
using SellaVia.Measurement;

namespace RalroTia.Project
{
    internal class OperandProvider : IOperandProvider
    {
        private readonly OperandProviderCore<IPosition> m_core;

        public OperandProvider()
        {
            m_core = new OperandProviderCore<IPosition>();

            setup();
        }

        public IOperand GetOperand(System.Linq.Expressions.Expression<Func<IPosition, object>> memberSelector, IPosition state) => m_core.GetOperand(memberSelector, state);
        
        // Setup
        
        private void setup()
        {
            m_core.Clear();

            #region GEOMETRY

            #region REINFORCEMENT

            #region HEIGHT

            m_core.Add(p => ((IReinforcementInputRatioHeight)p.Reinforcement.Input).EffectiveHeight, SimpleTypePredicate<IReinforcementInputRatioHeight>(p => p.Reinforcement.Input, EDesignCode.EC2UK), new VarnameOperand() { Name = "d" });
            m_core.Add(p => ((IReinforcementInputRatioHeight)p.Reinforcement.Input).EffectiveHeight, SimpleTypePredicate<IReinforcementInputRatioHeight>(p => p.Reinforcement.Input, EDesignCode.AS3600), new VarnameOperand() { Name = "d" });
            m_core.Add(p => ((IReinforcementInputRatioHeight)p.Reinforcement.Input).EffectiveHeight, SimpleTypePredicate<IReinforcementInputRatioHeight>(p => p.Reinforcement.Input, EDesignCode.ACI318), new VarnameOperand() { Name = "d" });

            m_core.Add(p => ((IReinforcementInputLayers)p.Reinforcement.Input).EffectiveHeight, SimpleTypePredicate<IReinforcementInputLayers>(p => p.Reinforcement.Input, EDesignCode.EC2UK), new VarnameOperand() { Name = "d" });
            m_core.Add(p => ((IReinforcementInputLayers)p.Reinforcement.Input).EffectiveHeight, SimpleTypePredicate<IReinforcementInputLayers>(p => p.Reinforcement.Input, EDesignCode.AS3600), new VarnameOperand() { Name = "d" });
            m_core.Add(p => ((IReinforcementInputLayers)p.Reinforcement.Input).EffectiveHeight, SimpleTypePredicate<IReinforcementInputLayers>(p => p.Reinforcement.Input, EDesignCode.ACI318), new VarnameOperand() { Name = "d" });

            m_core.Add(p => p.RalroTia.DistanceToFirstStud, p => p.DesignCode == EDesignCode.EC2UK, new VarnameOperand() { Name = "s", Index = "r,0" });
            m_core.Add(p => p.RalroTia.DistanceToFirstStud, p => p.DesignCode == EDesignCode.AS3600, new VarnameOperand() { Name = "s", Index = "r,0" });

            #endregion

            #endregion

            #endregion

            setupColumn();
            setupSlab();
            setupLoading();
        }

        private void setupColumn()
        {
            #region COLUMN

            #region DIMENSION

            m_core.Add(p => ((IRectangularColumnDimensions)p.Column.Dimensions).Width, SimpleTypePredicate<IRectangularColumnDimensions>(p => p.Column.Dimensions, EDesignCode.EC2UK), new VarnameOperand() { Name = "y" });
            m_core.Add(p => ((IRectangularColumnDimensions)p.Column.Dimensions).Width, SimpleTypePredicate<IRectangularColumnDimensions>(p => p.Column.Dimensions, EDesignCode.AS3600), new VarnameOperand() { Name = "x" });
            m_core.Add(p => ((IRectangularColumnDimensions)p.Column.Dimensions).Width, SimpleTypePredicate<IRectangularColumnDimensions>(p => p.Column.Dimensions, EDesignCode.ACI318), new VarnameOperand() { Name = "x" });

            m_core.Add(p => ((IRectangularColumnDimensions)p.Column.Dimensions).Height, SimpleTypePredicate<IRectangularColumnDimensions>(p => p.Column.Dimensions, EDesignCode.EC2UK), new VarnameOperand() { Name = "z" });
            m_core.Add(p => ((IRectangularColumnDimensions)p.Column.Dimensions).Height, SimpleTypePredicate<IRectangularColumnDimensions>(p => p.Column.Dimensions, EDesignCode.AS3600), new VarnameOperand() { Name = "y" });
            m_core.Add(p => ((IRectangularColumnDimensions)p.Column.Dimensions).Height, SimpleTypePredicate<IRectangularColumnDimensions>(p => p.Column.Dimensions, EDesignCode.ACI318), new VarnameOperand() { Name = "y" });

            m_core.Add(p => ((IWallColumnDimensions)p.Column.Dimensions).Thickness, SimpleTypePredicate<IWallColumnDimensions>(p => p.Column.Dimensions), new VarnameOperand() { Name = "t" });
            m_core.Add(p => ((IWallColumnDimensions)p.Column.Dimensions).EffectiveLength, SimpleTypePredicate<IWallColumnDimensions>(p => p.Column.Dimensions), new VarnameOperand() { Name = "l" });
            m_core.Add(p => ((ICircularColumnDimensions)p.Column.Dimensions).Diameter, SimpleTypePredicate<ICircularColumnDimensions>(p => p.Column.Dimensions), new VarnameOperand() { Name = "D" });

            m_core.Add(p => ((IOvalColumnDimensions)p.Column.Dimensions).Diameter, SimpleTypePredicate<IOvalColumnDimensions>(p => p.Column.Dimensions, EDesignCode.EC2UK), new VarnameOperand() { Name = "y" });
            m_core.Add(p => ((IOvalColumnDimensions)p.Column.Dimensions).Diameter, SimpleTypePredicate<IOvalColumnDimensions>(p => p.Column.Dimensions, EDesignCode.AS3600), new VarnameOperand() { Name = "x" });
            m_core.Add(p => ((IOvalColumnDimensions)p.Column.Dimensions).Diameter, SimpleTypePredicate<IOvalColumnDimensions>(p => p.Column.Dimensions, EDesignCode.ACI318), new VarnameOperand() { Name = "x" });
            
            m_core.Add(p => ((IOvalColumnDimensions)p.Column.Dimensions).Length, SimpleTypePredicate<IOvalColumnDimensions>(p => p.Column.Dimensions, EDesignCode.EC2UK), new VarnameOperand() { Name = "z" });
            m_core.Add(p => ((IOvalColumnDimensions)p.Column.Dimensions).Length, SimpleTypePredicate<IOvalColumnDimensions>(p => p.Column.Dimensions, EDesignCode.AS3600), new VarnameOperand() { Name = "y" });
            m_core.Add(p => ((IOvalColumnDimensions)p.Column.Dimensions).Length, SimpleTypePredicate<IOvalColumnDimensions>(p => p.Column.Dimensions, EDesignCode.ACI318), new VarnameOperand() { Name = "y" });

            #endregion

            #region POSITION

            m_core.Add(p => p.Column.Edge.Horizontal, p => p.DesignCode == EDesignCode.EC2UK, new VarnameOperand() { Name = "a", Index = "e,y" });
            m_core.Add(p => p.Column.Edge.Vertical, p => p.DesignCode == EDesignCode.EC2UK, new VarnameOperand() { Name = "a", Index = "e,z" });

            m_core.Add(p => p.Column.Edge.Horizontal, p => p.DesignCode == EDesignCode.AS3600, new VarnameOperand() { Name = "a", Index = "e,x" });
            m_core.Add(p => p.Column.Edge.Vertical, p => p.DesignCode == EDesignCode.AS3600, new VarnameOperand() { Name = "a", Index = "e,y" });

            m_core.Add(p => p.Column.Edge.Horizontal, p => p.DesignCode == EDesignCode.ACI318, new VarnameOperand() { Name = "a", Index = "e,x" });
            m_core.Add(p => p.Column.Edge.Vertical, p => p.DesignCode == EDesignCode.ACI318, new VarnameOperand() { Name = "a", Index = "e,y" });

            #endregion

            #endregion
        }

        private void setupSlab()
        {
            #region SLAB

            #region COVER

            m_core.Add(p => p.Slab.TopConcreteCover, p => p.DesignCode == EDesignCode.EC2UK, new VarnameOperand() { Name = "c", Index = "nom,t" });
            m_core.Add(p => p.Slab.TopConcreteCover, p => p.DesignCode == EDesignCode.AS3600, new VarnameOperand() { Name = "c", Index = "nom,t" });

            m_core.Add(p => p.Slab.BottomConcreteCover, p => p.DesignCode == EDesignCode.EC2UK, new VarnameOperand() { Name = "c", Index = "nom,b" });
            m_core.Add(p => p.Slab.BottomConcreteCover, p => p.DesignCode == EDesignCode.AS3600, new VarnameOperand() { Name = "c", Index = "nom,b" });

            #endregion

            #region THICKNESS

            m_core.Add(p => p.Slab.Thickness.Constant, p => p.DesignCode == EDesignCode.EC2UK, new VarnameOperand() { Name = "h", Index = "" });
            m_core.Add(p => p.Slab.Thickness.Constant, p => p.DesignCode == EDesignCode.AS3600, new VarnameOperand() { Name = "D", Index = "" });

            m_core.Add(p => p.Slab.Thickness.Thickness1, p => p.DesignCode == EDesignCode.EC2UK, new VarnameOperand() { Name = "h", Index = "1" });
            m_core.Add(p => p.Slab.Thickness.Thickness1, p => p.DesignCode == EDesignCode.AS3600, new VarnameOperand() { Name = "D", Index = "1" });

            m_core.Add(p => p.Slab.Thickness.Thickness2, p => p.DesignCode == EDesignCode.EC2UK, new VarnameOperand() { Name = "h", Index = "2" });
            m_core.Add(p => p.Slab.Thickness.Thickness2, p => p.DesignCode == EDesignCode.AS3600, new VarnameOperand() { Name = "D", Index = "2" });

            #endregion

            #region PRESTRESS

            m_core.Add(p => p.Slab.PreCompression.PreCompression, p => p.DesignCode == EDesignCode.ACI318, new VarnameOperand() { Name = "f", Index = "pc" });

            #endregion

            #endregion
        }

        private void setupLoading()
        {
            #region STRUCTURE LOADING

            m_core.Add(p => p.Loading.ShearLoad, p => p.DesignCode == EDesignCode.EC2UK, new VarnameOperand() { Name = "V", Index = "Ed" });
            m_core.Add(p => p.Loading.MomentHorizontal, p => p.DesignCode == EDesignCode.EC2UK, new VarnameOperand() { Name = "M", Index = "Ed,y" });
            m_core.Add(p => p.Loading.MomentVertical, p => p.DesignCode == EDesignCode.EC2UK, new VarnameOperand() { Name = "M", Index = "Ed,z" });

            m_core.Add(p => p.Loading.ShearLoad, p => p.DesignCode == EDesignCode.AS3600, new VarnameOperand() { Name = "V*", Index = "" });
            m_core.Add(p => p.Loading.MomentHorizontal, p => p.DesignCode == EDesignCode.AS3600, new VarnameOperand() { Name = "M*", Index = "col,x" });
            m_core.Add(p => p.Loading.MomentVertical, p => p.DesignCode == EDesignCode.AS3600, new VarnameOperand() { Name = "M*", Index = "col,y" });

            m_core.Add(p => p.Loading.ShearLoad, p => p.DesignCode == EDesignCode.ACI318, new VarnameOperand() { Name = "V", Index = "u" });
            m_core.Add(p => p.Loading.MomentHorizontal, p => p.DesignCode == EDesignCode.ACI318, new VarnameOperand() { Name = "M", Index = "ux" });
            m_core.Add(p => p.Loading.MomentVertical, p => p.DesignCode == EDesignCode.ACI318, new VarnameOperand() { Name = "M", Index = "uy" });

            #endregion
        }
        
        // Supports

        private Func<IPosition, bool> SimpleTypePredicate<ShouldBeType>(Func<IPosition, object> typeChecker, EDesignCode? designCode = null)
            => p =>
            {
                var target = typeChecker(p);

                if (target == null) return false;

                if (typeof(ShouldBeType).IsAssignableFrom(target.GetType()))
                {
                    if (!designCode.HasValue)
                    {
                        return true;
                    }
                    else
                    {
                        return p.DesignCode == designCode;
                    }
                }

                return false;
            };
    }
}
