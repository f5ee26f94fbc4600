/*
 * Contract with one member, Accepted, shaped like an event handler.
 */
using System;

namespace RalroTia.PartsList.Interfaces
{
	interface IAcceptedListener
    {
        void Accepted(object sender, EventArgs e);
    }
}
