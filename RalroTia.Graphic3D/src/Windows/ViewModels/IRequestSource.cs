/*
 * Declares the invalidate and zoom-fit events that a view request source raises.
 */
using System;

namespace RalroTia.Windows.ViewModels
{
    public interface IRequestSource
    {
        event EventHandler Invalidate;
        event EventHandler ZoomFit;
    }
}
