/*
 * Holds shared string names for repository object kinds, plus a list of element type names that
 * are treated as not visible.
 */
using System.Collections.Generic;

namespace Calvovia.EntArch.Repository.Repository
{
    internal static class RepositoryConstants
    {

        internal const string DIAGRAM = "Diagram";
        internal const string ELEMENT = "Element";
        internal const string PACKAGE = "Package";
        internal const string ATTRIBUTE = "Attribute";
        internal const string OPERATION = "Operation";

        /// <summary>
        /// Readonly fixes only the reference, so the list itself stays mutable.
        /// </summary>
        internal static readonly List<string> NotVisibleElements = new() { "ProtocolStateMachine", "Parameter", "InteractionState", "Constraint", "User", "Text", "Synchronization", "Note", "Label", "Boundary", "Association" };

    }
}
