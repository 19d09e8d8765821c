/*
 * Reports which compartments and member visibilities a diagram shows. It checks two style strings
 * for fixed key=value substrings and reads the diagram's own visibility flags. Nothing is parsed
 * or cached: each property searches its string on every read.
 */
using System;
using System.Linq;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;

namespace Calvovia.EntArch.Canvas.EntArch.Wrappers
{
    public class DiagramShowCompartments {
        /// <summary>
        /// Both strings must be non-null, because every property calls Contains on one of them.
        /// </summary>
        private readonly string ExtendedStyle;
        private readonly string StyleEx;

        public DiagramShowCompartments(string extendedStyle, string styleEx) {
            ExtendedStyle = extendedStyle;
            StyleEx = styleEx;
        }

        /// <summary>
        /// Attributes and operations are shown unless explicitly hidden; the other compartments
        /// appear only when their flag text is present.
        /// </summary>
        public bool ShowAttributes => !ExtendedStyle.Contains("HideAtts=1");
        /// <summary>
        /// This is a plain substring test, so the key may sit anywhere in the string and no
        /// separators are checked.
        /// </summary>
        public bool ShowInheritedAttributes => StyleEx.Contains("SIA=1");

        public bool ShowOperations => !ExtendedStyle.Contains("HideOps=1");
        public bool ShowInheritedOperations => StyleEx.Contains("SIO=1");

        public bool ShowRequirements => ExtendedStyle.Contains("ShowReqs=1");
        public bool ShowInheritedRequirements => StyleEx.Contains("SIR=1");

        public bool ShowTesting => StyleEx.Contains("ShowTests=1");
        public bool ShowDiscussions => StyleEx.Contains("SD=1");

        public bool ShowResources => ExtendedStyle.Contains("ShowRes=1");
        public bool ShowNotes => StyleEx.Contains("ShowNotes=1");

        public bool ShowScenarios => StyleEx.Contains("ShowScenarios=1");

        public bool ShowTags => ExtendedStyle.Contains("ShowTags=1");
        public bool ShowInheritedTags => StyleEx.Contains("SIT=1");
        public bool ShowFullyQualifiedTags => StyleEx.Contains("SFQT=1");

        public bool ShowReceptions => ExtendedStyle.Contains("ShowRec=1");

        public bool ShowConstraints => ExtendedStyle.Contains("ShowCons=0");
        public bool ShowInheritedConstraints => StyleEx.Contains("SIC=1");

        public bool ShowMaintenance => StyleEx.Contains("ShowMaint=1");
        public bool ShowReview => StyleEx.Contains("SR=1");
        public bool ShowProject => StyleEx.Contains("ShowProject=1");
    }

    public class DiagramVisibleClassMembers
    {
        private readonly EntArchDiagram Diagram;
        private readonly string ExtendedStyle;
        private readonly string StyleEx;
        public DiagramVisibleClassMembers(EntArchDiagram diagram, string extendedStyle, string styleEx)
        {
            Diagram = diagram;
            ExtendedStyle = extendedStyle;
            StyleEx = styleEx;
        }

        /// <summary>
        /// Public, protected and private visibility come from the diagram itself, while package
        /// visibility and hidden properties come from the style strings.
        /// </summary>
        public bool VisiblePublic => Diagram.ShowPublic;
        public bool VisibleProtected => Diagram.ShowProtected;
        public bool VisiblePrivate => Diagram.ShowPrivate;
        public bool VisiblePackage => StyleEx.Contains("AttPkg=1");

        public bool VisibleProperty => !ExtendedStyle.Contains("HideProps=1");
    }
}
