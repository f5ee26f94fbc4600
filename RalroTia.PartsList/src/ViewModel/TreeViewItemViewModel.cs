/*
 * Gives one tree-view node its display state over a DataElement: text, icon, expansion, enabled
 * state and a tri-state check. Changing the check reports to the shared IItemStateManager and,
 * when the element is an IPosition, adds it to or removes it from the Positions list of the
 * PartsListService. The summary page later builds its parts list from that list. Children are held
 * in Items, and selection swaps the icon between two indices into the image source table.
 */
using Ralrotia.PartsList.Class;
using RalroTia.PartsList.Interfaces;
using RalroTia.PartsList.Services;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using SellaVia.Data;

using RalroTia.Contracts;
using RalroTia.Services;

namespace RalroTia.PartsList.ViewModel
{
  internal class TreeViewItemViewModel : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    private TreeViewItemViewModel parent;
    private bool isSelected = false;
    private string imageSource;
    private DataElement element;
    private int imageIndex;
    private int selectedImageIndex;

    private bool? isChecked;

    private IItemStateManager itemStateManager;
    private ObservableCollection<TreeViewItemViewModel> items = new ObservableCollection<TreeViewItemViewModel>();

    private bool isExpanded = true;
    private bool isEnabled = true;
    private string text = string.Empty;
    private PartsListService m_listService = null;
    private IServiceProvider m_container;

    /// <summary>
    /// Fields are assigned before IsChecked because its setter uses itemStateManager, element and
    /// m_listService. The backing field starts as null, so the setter always runs here: it raises a
    /// change event, calls RefreshItemStates while Text is still empty, and registers a checked
    /// position.
    /// </summary>
    public TreeViewItemViewModel(IItemStateManager itemStateManager, TreeViewItemViewModel parent, DataElement element, string text, int imageIndex, int selectedImageIndex, IServiceProvider container, bool isChecked = true)
    {
      m_listService = container.GetService(typeof(IPartsListManager)) as PartsListService;
      
      this.itemStateManager = itemStateManager;
      
      this.parent = parent;
      this.element = element;

      IsChecked = isChecked;
      this.text = text;

      this.imageIndex = imageIndex;
      this.selectedImageIndex = selectedImageIndex;

      // imageIndex and selectedImageIndex must both be valid indices into TreeViewImageSources.
      imageSource = new ImageSourceProvider().TreeViewImageSources[imageIndex];

      // Links a structure element to the structure component of its parent node, so the data keeps
      // the tree's nesting.
      if(parent != null && parent.element is StructureComponent && element is StructureElement)
      {
        ((StructureElement)element).Parent = (StructureComponent)parent.element;
      }
    }

    public DataElement Element
    {
      get { return element; }

      // Replacing the element raises no change event and does not update the Positions list.
      internal set { element = value; }
    }

    public string ImageSource
    {
      get { return imageSource; }
      set
      {
        if (imageSource != value)
        {
          imageSource = value;

          firePropertyChangedEvent("ImageSource");
        }
      }
    }

    public bool? IsChecked
    {
      get { return isChecked; }
      set
      {
        // Compares bool? values, so a change between true, false and null (indeterminate) counts
        // as a change.
        if (isChecked != value)
        {
          isChecked = value;

          firePropertyChangedEvent("IsChecked");

          itemStateManager.RefreshItemStates(this);

          // The Contains check keeps a position from being added twice. Both false and null fall
          // to the removal branch.
          if (IsChecked == true)
          {
            if (element is IPosition && !m_listService.Positions.Contains((IPosition)element))
            {
              m_listService.Positions.Add((IPosition)element);
            }
          }
          else
          {
            if (element is IPosition)
            {
              m_listService.Positions.Remove((IPosition)element);
            }
          }
        }
      }
    }

    public string Text
    {
      get { return text; }
      set 
      {
        if (text != value)
        {
          text = value;

          if (element != null)
          {
            // Edits are written through to the underlying element, so the data follows renames
            // made in the tree.
            element.Text = text;
          }

          firePropertyChangedEvent("Text");
        }
      }
    }

    /// <summary>
    /// Read-only reference; children are added to or removed from this collection in place, and the
    /// view tracks it as an ObservableCollection.
    /// </summary>
    public ObservableCollection<TreeViewItemViewModel> Items
    {
      get
      {
        return items;
      }
    }

    public bool IsEnabled
    {
      get { return isEnabled; }
      set
      {
        if (isEnabled != value)
        {
          isEnabled = value;

          firePropertyChangedEvent("IsEnabled");
        }
      }
    }

    public TreeViewItemViewModel Parent
    {
      get
      {
        return parent;
      }

      set
      {
        if (parent != value)
        {
          parent = value;
          firePropertyChangedEvent("Parent");
        }
      }
    }

    public bool IsExpanded
    {
      get { return isExpanded; }
      set
      {
        if (isExpanded != value)
        {
          isExpanded = value;
          firePropertyChangedEvent("IsExpanded");
        }
      }
    }

    public bool IsSelected
    {
      get { return isSelected; }
      set
      {
        if (isSelected != value)
        {
          isSelected = value;

          firePropertyChangedEvent("IsSelected");

          // A fresh ImageSourceProvider is built on every change to look up the icon for the new
          // state.
          if (isSelected)
          {
            ImageSource = new ImageSourceProvider().TreeViewImageSources[selectedImageIndex];
          }
          else
          {
            ImageSource = new ImageSourceProvider().TreeViewImageSources[imageIndex];
          }
        }
      }
    }

    protected void firePropertyChangedEvent(string propertyName)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }
  }
}
