/*
 * Supplies the tree icons for component and position nodes, chosen by node kind and selection
 * state. The icons are loaded once from packed resources in the static constructor. The view-model
 * extension methods pass the node's model object and its IsSelected flag to the model overloads. A
 * component without a parent always gets the open-folder icon. If loading throws, the exception is
 * ignored and any field not yet assigned stays null, so callers can receive a null icon.
 */
using SellaVia.Data;
using RalroTia.Contracts;
using RalroTia.Windows.ViewModels;
using System;
using System.Windows.Media;

namespace RalroTia.Windows.Providers
{

    internal static class ImageSourceProvider
    {

        private static readonly ImageSource POSITION;

        private static readonly ImageSource COMPONENT;

        private static readonly ImageSource ROOT;

        private static readonly ImageSource POSITIONSELECTED;

        private static readonly ImageSource COMPONENTSELECTED;

        static ImageSourceProvider()
        {
            if (POSITION == null || COMPONENT == null || ROOT == null)
            {
                try
                {
                    // ConvertFromString throws if a pack resource cannot be found, and the catch
                    // then leaves this field and every field assigned after it null.
                    POSITION = (ImageSource)new ImageSourceConverter().ConvertFromString("pack://application:,,,/Ralrotia.PartsList;component/Images/Position.ico");
                    COMPONENT = (ImageSource)new ImageSourceConverter().ConvertFromString("pack://application:,,,/Ralrotia.PartsList;component/Images/Component.ico");
                    ROOT = (ImageSource)new ImageSourceConverter().ConvertFromString("pack://application:,,,/Ralrotia.PartsList;component/Images/Folder_open.ico");
                    POSITIONSELECTED = (ImageSource)new ImageSourceConverter().ConvertFromString("pack://application:,,,/Ralrotia.PartsList;component/Images/Position_Select.ico");
                    COMPONENTSELECTED = (ImageSource)new ImageSourceConverter().ConvertFromString("pack://application:,,,/Ralrotia.PartsList;component/Images/Component_Select.ico");
                }
                catch (Exception)
                {
                }
            }
        }

        public static ImageSource GetImageSource(this ComponentTreeItemViewModel viewModel)
        {
            // This is the form called from the component node's constructor and OnSelectedChanged,
            // so the icon follows the node's current selection.
            return viewModel.Component.GetImageSource(viewModel.IsSelected);
        }

        public static ImageSource GetImageSource(this StructureComponent component, Boolean isSelected)
        {
            // The root test comes before the selection test, so the root shows the folder icon
            // whether or not it is selected.
            if(component.Parent == null)
            {
                return ROOT;
            }
            if (!isSelected)
            {
                return COMPONENT;
            }
            return COMPONENTSELECTED;
        }

        public static ImageSource GetImageSource(this PositionTreeItemViewModel viewModel)
        {
            return viewModel.Position.GetImageSource(viewModel.IsSelected);
        }

        public static ImageSource GetImageSource(this IPosition position, Boolean isSelected)
        {
            // A position's icon depends only on selection; there is no separate root case for
            // positions.
            if (!isSelected)
            {
                return POSITION;
            }
            return POSITIONSELECTED;
        }

    }

}
