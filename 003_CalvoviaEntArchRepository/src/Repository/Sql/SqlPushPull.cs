/*
 * Turns rows stored as XElements, with one child node per column in a fixed order, into repository
 * entity objects. The ValueTo helpers read the child node at a zero-based position and convert its
 * text. When that node is not an element or its text is empty, they return an empty string or the
 * type's default. Each Pull method builds one entity through its constructor and an object
 * initializer, filling each property from those helpers by column position. Every Pull method
 * takes the repository and, except Pull_Connector, a parent entity, and passes the shared
 * dummyXmlObject to the constructor.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity._Extensions;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Package;
using System.Reflection.Metadata;
using System.Buffers;
using Calvovia.EntArch.Repository.Entity.Operation;

namespace Calvovia.EntArch.Repository.Repository.Sql
{
    internal static class SqlPushPull
    {
        /// <summary>
        /// Created once and passed as the second constructor argument to every entity built below,
        /// so all of them receive the same reference.
        /// </summary>
        private static readonly object dummyXmlObject = new();

        #region Extensions

        #region Value to primitive type
        /// <summary>
        /// Get Xml node and cast into string
        /// </summary>
        /// <param name="xmlObject"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        internal static string ValueToString(this XElement xmlObject, int index) =>
            xmlObject.Nodes().ElementAt(index) is XElement element?
                !string.IsNullOrEmpty(element.Value) ?
                    element.Value : "" : "";
        /// <summary>
        /// Like ValueToString above and every helper below, it indexes Nodes(), not Elements(), so
        /// text and comment nodes count toward the position, and ElementAt throws
        /// ArgumentOutOfRangeException when the row has fewer than index+1 nodes. A non-element
        /// node or empty text yields the fallback, which is "" for ValueToString, so it never
        /// returns null. int.Parse follows the current culture and allows surrounding whitespace
        /// and a sign: " -7 " gives -7, "12.0" throws FormatException and "3000000000" throws
        /// OverflowException.
        /// </summary>
        internal static int ValueToInt(this XElement xmlObject, int index) =>
            xmlObject.Nodes().ElementAt(index) is XElement element?
                !string.IsNullOrEmpty(element.Value) ?
                    int.Parse(element.Value) : 0 : 0;
        /// <summary>
        /// Same lookup and fallbacks as ValueToInt but within the short range: "32767" parses,
        /// "40000" throws OverflowException.
        /// </summary>
        internal static short ValueToShort(this XElement xmlObject, int index) =>
            xmlObject.Nodes().ElementAt(index) is XElement element?
                !string.IsNullOrEmpty(element.Value) ?
                    short.Parse(element.Value) : (short)0 : (short)0;
        /// <summary>
        /// double.Parse uses the current culture with group separators allowed. A culture with '.'
        /// decimals and ',' groups reads "1,5" as 15 and "1.5" as 1.5, while a culture with ','
        /// decimals reads "1,5" as 1.5.
        /// </summary>
        internal static double ValueToDouble(this XElement xmlObject, int index) =>
            xmlObject.Nodes().ElementAt(index) is XElement element?
                !string.IsNullOrEmpty(element.Value) ?
                    double.Parse(element.Value) : 0.0 : 0.0;
        /// <summary>
        /// The text is parsed as an integer, not as a word: "1" and "-1" give true, "0" gives
        /// false, "True" throws FormatException, and empty text gives false.
        /// </summary>
        internal static bool ValueToBool(this XElement xmlObject, int index) =>
            xmlObject.Nodes().ElementAt(index) is XElement element?
                !string.IsNullOrEmpty(element.Value) ?
                    int.Parse(element.Value) != 0 : false : false;
        /// <summary>
        /// DateOnly.Parse follows the current culture's date order, so the same day/month text can
        /// give different dates under different cultures. Unparseable text throws FormatException
        /// and empty text gives the default DateOnly.
        /// </summary>
        internal static DateOnly ValueToDateOnly(this XElement xmlObject, int index) =>
            xmlObject.Nodes().ElementAt(index) is XElement element?
                !string.IsNullOrEmpty(element.Value) ?
                    DateOnly.Parse(element.Value) : default : default;
        /// <summary>
        /// Keeps the time part as well. DateTime.Parse also follows the current culture, empty text
        /// gives DateTime.MinValue, and text with an offset comes back with Kind Local rather than
        /// Unspecified.
        /// </summary>
        internal static DateTime ValueToDateTime(this XElement xmlObject, int index) =>
            xmlObject.Nodes().ElementAt(index) is XElement element?
                !string.IsNullOrEmpty(element.Value) ?
                    DateTime.Parse(element.Value) : default : default;

        #endregion





        #region Pull
        #region Attribute
        /// <summary>
        /// Reads up to position 26 (StyleEx), so the row needs at least 27 child nodes. ParentId
        /// comes from node 0, while the parent argument goes only to the constructor, and nothing
        /// here checks that the two agree. For example, node 0 "12" and node 14 "40" give ParentId
        /// 12 and Id 40. The boolean columns, such as IsStatic at 5, must hold integer text.
        /// </summary>
        internal static EntArchAttribute Pull_Attribute(this XElement xmlObject, IEntArchRepo entArchRepo, EntArchElement parent = null) => new(entArchRepo, dummyXmlObject, parent)
        {
            ParentId = xmlObject.ValueToInt(0), //parentID
            Name = xmlObject.ValueToString(1), //Name
            Type = xmlObject.ValueToString(24), //Type
            Id = xmlObject.ValueToInt(14), //iD
            Guid = xmlObject.ValueToString(25), //guid
            Stereotype = xmlObject.ValueToString(3), //stereotype
            Notes = xmlObject.ValueToString(12), //notes
            AllowDuplicates = xmlObject.ValueToBool(8), //allowDuplicates
            ClassifierId = xmlObject.ValueToInt(22), //classifier
            Container = xmlObject.ValueToString(11), //container
            Containment = xmlObject.ValueToString(4), //containment
            Default = xmlObject.ValueToString(23), //defaultValue
            IsCollection = xmlObject.ValueToBool(6), //isCollection
            IsConst = xmlObject.ValueToBool(20), //isConst
            IsDerived = xmlObject.ValueToBool(13), //isDerived
            IsOrdered = xmlObject.ValueToBool(7), //isOrdered
            IsStatic = xmlObject.ValueToBool(5), //isStatic
            Length = xmlObject.ValueToString(17), //length
            LowerBound = xmlObject.ValueToString(9), //lowerBound
            TreePos = xmlObject.ValueToInt(15), //pos x
            Precision = xmlObject.ValueToString(18), //precision
            Scale = xmlObject.ValueToString(19), //scale
            Style = xmlObject.ValueToString(21), //style
            StyleEx = xmlObject.ValueToString(26), //styleEx
            UpperBound = xmlObject.ValueToString(10), //upperBound
            Visibility = xmlObject.ValueToString(2).FromName() //visibility
        };
        /// <summary>
        /// Id comes from node 5 and ParentId is not set, so the owning attribute reaches the new
        /// object only through the parent argument. The row needs at least 6 child nodes.
        /// </summary>
        internal static EntArchAttributeConstraint Pull_AttributeConstraint(this XElement xmlObject,
            IEntArchRepo entArchRepo, EntArchAttribute parent) => new(entArchRepo, dummyXmlObject, parent)
            {
                Id = xmlObject.ValueToInt(5), //pk constraintID
                Name = xmlObject.ValueToString(1), //Name
                Type = xmlObject.ValueToString(3), //Type
                Notes = xmlObject.ValueToString(4), //Notes
            };
        /// <summary>
        /// Tagged-value rows for attributes, operations, connectors and elements all share this
        /// layout: 0 Id, 1 owner id into ParentId, 2 Name, 3 Value, 4 Notes, 5 Guid. Each such row
        /// therefore needs at least 6 child nodes.
        /// </summary>
        internal static EntArchAttributeTaggedValue Pull_AttributeTaggedValue(this XElement xmlObject,
            IEntArchRepo entArchRepo, EntArchAttribute parent) => new(entArchRepo, dummyXmlObject, parent)
            {
                Id = xmlObject.ValueToInt(0), //propertyID
                Guid = xmlObject.ValueToString(5), //ea_guid
                Name = xmlObject.ValueToString(2), //property
                Notes = xmlObject.ValueToString(4), //notes
                Value = xmlObject.ValueToString(3), //value
                ParentId = xmlObject.ValueToInt(1), //attributeID
            };
        #endregion

        #region Operation
        /// <summary>
        /// The explicit cast passes a null parent through as null; a non-null parent that is not an
        /// EntArchBranchEntity at run time throws InvalidCastException before anything is built. Id
        /// is node 0 and ParentId node 1, unlike Pull_Attribute, and reads reach position 26, so 27
        /// child nodes are needed.
        /// </summary>
        internal static EntArchOperation Pull_Operation(this XElement xmlObject, IEntArchRepo entArchRepo, EntArchElement parent = null) => new(entArchRepo, dummyXmlObject, (EntArchBranchEntity)parent)
        {
            ParentId = xmlObject.ValueToInt(1),//parent
            Name = xmlObject.ValueToString(2),//Name
            Type = xmlObject.ValueToString(4),//Type
            Id = xmlObject.ValueToInt(0),//operationID
            Guid = xmlObject.ValueToString(25),//ea_guid
            Stereotype = xmlObject.ValueToString(6),//stereotype
            Notes = xmlObject.ValueToString(9),//notes
            Abstract = xmlObject.ValueToBool(11),//abstract
            Behaviour = xmlObject.ValueToString(10),//behaviour
            Classifier = xmlObject.ValueToString(19),//classifier
            Code = xmlObject.ValueToString(20),//code
            Concurrency = xmlObject.ValueToString(8),//Concurrency
            IsConst = xmlObject.ValueToBool(15),//isConst
            IsLeaf = xmlObject.ValueToBool(22),//isLeaf
            IsPure = xmlObject.ValueToBool(17),//IsPure
            IsQuery = xmlObject.ValueToBool(23),//isQuery
            IsRoot = xmlObject.ValueToBool(21),//isRoot
            IsStatic = xmlObject.ValueToBool(7),//isStatic
            IsSynchronized = xmlObject.ValueToBool(13),//isSynchronised
            TreePos = xmlObject.ValueToInt(14),//pos
            ReturnIsArray = xmlObject.ValueToBool(5),//returnArray
            StateFlags = xmlObject.ValueToString(24),//stateFlags
            StereotypeEx = xmlObject.ValueToString(26),//styleEx
            Style = xmlObject.ValueToString(16),//styles
            Throws = xmlObject.ValueToString(18),//Throws
            Scope = xmlObject.ValueToString(3).FromName(),//scope
        };



        /// <summary>
        /// No Id is assigned; the parameter is tied to its operation by ParentId from node 0 and by
        /// the parent argument. ClassifierId stays the raw string of node 9 rather than an int as
        /// in Pull_Attribute. Reads reach StyleEx at 11, so 12 child nodes are needed.
        /// </summary>
        internal static EntArchParameter Pull_OperationParameter(this XElement xmlObject,
            IEntArchRepo entArchRepo, EntArchOperation parent) => new(entArchRepo, dummyXmlObject, parent)
            {
                ParentId = xmlObject.ValueToInt(0),//operationID
                ClassifierId = xmlObject.ValueToString(9),//classifier
                Default = xmlObject.ValueToString(3),//Default
                IsConst = xmlObject.ValueToBool(6),//isConst
                Kind = xmlObject.ValueToString(8),//Kind
                Name = xmlObject.ValueToString(1),//Name
                Notes = xmlObject.ValueToString(4),//notes
                Guid = xmlObject.ValueToString(10),//ea_guid
                TreePos = xmlObject.ValueToInt(5),//pos
                Style = xmlObject.ValueToString(7),//styles
                StyleEx = xmlObject.ValueToString(11),//styleEx
                Type = xmlObject.ValueToString(2),//Type
    };

        #region OperationParameterTaggedValue
        /// <summary>
        /// Unlike the other tagged values, this one has no integer Id or ParentId: it refers to its
        /// parameter by the text of node 1, stored as ParGuid. Name takes node 3 and Value node 4,
        /// node 2 is not read, and at least 5 child nodes are needed.
        /// </summary>
        internal static EntArchParameterTaggedValue Pull_OperationParameterTaggedValue(this XElement xmlObject,
            IEntArchRepo entArchRepo, EntArchParameter parent) => new(entArchRepo, dummyXmlObject, parent)
            {
                Guid = xmlObject.ValueToString(0),//ea_guid
                Name = xmlObject.ValueToString(3),//rtfValue
                Value = xmlObject.ValueToString(4),//value
                ParGuid = xmlObject.ValueToString(1),//parameterGUID
            };
        #endregion

        #region OperationPost
        /// <summary>
        /// Pre- and post-condition rows share one four-column layout: 0 owning operation id, 1
        /// Name, 2 Type, 3 Notes. No Id or Guid is read.
        /// </summary>
        internal static EntArchOperationPost Pull_OperationPost(this XElement xmlObject,
            IEntArchRepo entArchRepo, EntArchOperation parent) => new(entArchRepo, dummyXmlObject, parent)
            {
                ParentId = xmlObject.ValueToInt(0),//operationID
                Name = xmlObject.ValueToString(1),//Name
                Type = xmlObject.ValueToString(2),//Type
                Notes = xmlObject.ValueToString(3),//notes
            };
        #endregion


        #region OperationPre
        /// <summary>
        /// Same layout and conversions as Pull_OperationPost; only the resulting type differs.
        /// </summary>
        internal static EntArchOperationPre Pull_OperationPre(this XElement xmlObject,
            IEntArchRepo entArchRepo, EntArchOperation parent) => new(entArchRepo, dummyXmlObject, parent)
            {
                ParentId = xmlObject.ValueToInt(0),//operationID
                Name = xmlObject.ValueToString(1),//Name
                Type = xmlObject.ValueToString(2),//Type
                Notes = xmlObject.ValueToString(3),//Notes
            };
        #endregion

        #region OperationTeggedValue
        /// <summary>
        /// Uses the shared tagged-value layout, with node 1 holding the owning operation's id.
        /// </summary>
        internal static EntArchOperationTaggedValue Pull_OperationTaggedValue(this XElement xmlObject,
            IEntArchRepo entArchRepo, EntArchOperation parent) => new(entArchRepo, dummyXmlObject, parent)
            {
                Id = xmlObject.ValueToInt(0),//propertyID
                Guid = xmlObject.ValueToString(5),//ea_guid
                Name = xmlObject.ValueToString(2),//property
                Notes = xmlObject.ValueToString(4),//notes
                Value = xmlObject.ValueToString(3),//value
                ParentId = xmlObject.ValueToInt(1),//operationID
            };
        #endregion

        #endregion

        #region Connector
        /// <summary>
        /// Reads a wide row up to position 68 (EventFlags), so at least 69 child nodes are needed.
        /// No parent is passed, and both ends are kept only as ids, StartId from node 26 and EndId
        /// from node 27, which nothing here looks up. Coordinates, Color and DiagramId need integer
        /// text: node 36 "-15" gives StartPointX -15, while "15.5" throws FormatException.
        /// </summary>
        internal static EntArchConnector Pull_Connector(this XElement xmlObject, IEntArchRepo entArchRepo) => new(entArchRepo, dummyXmlObject)
        {
            Id = xmlObject.ValueToInt(0),//connectorID
            Guid = xmlObject.ValueToString(55),//ea_guid
            Name = xmlObject.ValueToString(1),//Name
            Type = xmlObject.ValueToString(4),//Type
            Stereotype = xmlObject.ValueToString(46),//stereotype
            Notes = xmlObject.ValueToString(3),//notes
            StartId = xmlObject.ValueToInt(26),//Start_Object__ID
            Color = xmlObject.ValueToInt(45),//color
            DiagramId = xmlObject.ValueToInt(54),//diagramID
            Direction = xmlObject.ValueToString(2),//Direction
            EndPointX = xmlObject.ValueToInt(38),//EndPoint_x
            EndPointY = xmlObject.ValueToInt(39),//EndPoint_y
            EventFlags = xmlObject.ValueToString(68),//eventflags
            IsLeaf = xmlObject.ValueToBool(61),//IsLeaf
            IsRoot = xmlObject.ValueToBool(60),//IsRoot
            IsSpec = xmlObject.ValueToBool(62),//IsSpec
            StartPointX = xmlObject.ValueToInt(36),//StartPoint_x
            StartPointY = xmlObject.ValueToInt(37),//StartPoint_y
            StateFlags = xmlObject.ValueToString(67),//stateflags
            Subtype = xmlObject.ValueToString(5),//Subtype
            EndId = xmlObject.ValueToInt(27),//End_Object_ID
        };

        #region ConnectorConstraint
        /// <summary>
        /// No Id is read. Node 0 holds the owning connector's id and Name comes from node 1, so at
        /// least 5 child nodes are needed (Notes at 4).
        /// </summary>
        internal static EntArchConnectorConstraint Pull_ConnectorConstraint(this XElement xmlObject,
            IEntArchRepo entArchRepo, EntArchConnector parent) => new(entArchRepo, dummyXmlObject, parent)
            {
                Name = xmlObject.ValueToString(1),//constraint
                Notes = xmlObject.ValueToString(4),//notes
                Type = xmlObject.ValueToString(2),//type
                ParentId = xmlObject.ValueToInt(0),//connectorID
            };
        #endregion

        #region ConnectorTaggedValue
        /// <summary>
        /// Uses the shared tagged-value layout, with node 1 holding the connector id.
        /// </summary>
        internal static EntArchConnectorTaggedValue Pull_ConnectorTaggedValue(this XElement xmlObject,
            IEntArchRepo entArchRepo, EntArchConnector parent) => new(entArchRepo, dummyXmlObject, parent)
            {
                Id = xmlObject.ValueToInt(0),//propertyID
                Guid = xmlObject.ValueToString(5),//EA_GUID
                Name = xmlObject.ValueToString(2),//property
                Notes = xmlObject.ValueToString(4),//notes
                Value = xmlObject.ValueToString(3),//value
                ParentId = xmlObject.ValueToInt(1),//connectorID
            };
        #endregion
        #endregion

        #region Element
        #region Constraint
        /// <summary>
        /// Element child rows below put the owning object id in node 0, the name text in node 1 and
        /// usually the type in node 2; Pull_Requirement is the exception. Weight here is an int, so
        /// "2.5" throws FormatException, whereas Pull_Metric reads its Weight as a double.
        /// </summary>
        internal static EntArchElementConstraint Pull_Constraint(this XElement xmlObject,
            IEntArchRepo entArchRepo, EntArchElement parent) => new(entArchRepo, dummyXmlObject, parent)
            {
                Name = xmlObject.ValueToString(1),//constraint
                Notes = xmlObject.ValueToString(4),//notes
                Weight = xmlObject.ValueToInt(3),//weight
                Type = xmlObject.ValueToString(2),//type
                Status = xmlObject.ValueToString(5),//Status
                ParentId = xmlObject.ValueToInt(0),//objectID
            };
        #endregion

        #region ElementTaggedValue
        /// <summary>
        /// Uses the shared tagged-value layout, with node 1 holding the element's object id.
        /// </summary>
        internal static EntArchElementTaggedValue Pull_TaggedValue(this XElement xmlObject,
            IEntArchRepo entArchRepo, EntArchElement parent) => new(entArchRepo, dummyXmlObject, parent)
            {
                Id = xmlObject.ValueToInt(0),//propertyID
                Guid = xmlObject.ValueToString(5),//ea_Guid
                Name = xmlObject.ValueToString(2),//property
                Notes = xmlObject.ValueToString(4),//notes
                Value = xmlObject.ValueToString(3),//value
                ParentId = xmlObject.ValueToInt(1),//objectID
            };
        #endregion

        #region ElementEffort
        /// <summary>
        /// Time is a double parsed with the current culture, as in ValueToDouble; empty text gives
        /// 0.0.
        /// </summary>
        internal static EntArchEffort Pull_Effort(this XElement xmlObject,
            IEntArchRepo entArchRepo, EntArchElement parent) => new(entArchRepo, dummyXmlObject, parent)
            {
                Name = xmlObject.ValueToString(1),//factor
                Notes = xmlObject.ValueToString(4),//notes
                Type = xmlObject.ValueToString(2),//type
                Time = xmlObject.ValueToDouble(3),//time
                ParentId = xmlObject.ValueToInt(0),//objectID
            };
        #endregion

        #region ElementFile
        /// <summary>
        /// FileDate and Size stay raw strings from nodes 5 and 4, so they are not parsed here and
        /// cannot throw on odd text.
        /// </summary>
        internal static EntArchFile Pull_File(this XElement xmlObject,
            IEntArchRepo entArchRepo, EntArchElement parent) => new(entArchRepo, dummyXmlObject, parent)
            {
                FileDate = xmlObject.ValueToString(5),//filedate
                Name = xmlObject.ValueToString(1),//file
                Notes = xmlObject.ValueToString(3),//notes
                Type = xmlObject.ValueToString(2),//type
                Size = xmlObject.ValueToString(4),//size
                ParentId = xmlObject.ValueToInt(0),//objectID
            };
        #endregion

        #region ElementIssue
        /// <summary>
        /// Both dates, at nodes 3 and 8, go through DateOnly.Parse, so an empty DateResolved
        /// becomes the default DateOnly rather than an absent value. Reads reach node 12, so 13
        /// child nodes are needed.
        /// </summary>
        internal static EntArchIssue Pull_Issue(this XElement xmlObject,
            IEntArchRepo entArchRepo, EntArchElement parent) => new(entArchRepo, dummyXmlObject, parent)
            {
                DateReported = xmlObject.ValueToDateOnly(3),//dateReported
                DateResolved = xmlObject.ValueToDateOnly(8),//dateResolved
                Name = xmlObject.ValueToString(1),//issue
                Notes = xmlObject.ValueToString(5),//notes
                Priority = xmlObject.ValueToString(11),//priority
                Reporter = xmlObject.ValueToString(6),//reporter
                Resolver = xmlObject.ValueToString(7),//resolver
                ResolverNotes = xmlObject.ValueToString(10),//resolverNotes
                Severity = xmlObject.ValueToString(12),//severity
                Status = xmlObject.ValueToString(4),//status
                Type = xmlObject.ValueToString(2),//type
                Version = xmlObject.ValueToString(9),//version
                ParentId = xmlObject.ValueToInt(0),//objectID
            };
        #endregion

        #region ElementMetric
        /// <summary>
        /// Weight is a double here: "0.5" parses to 0.5, while the same text in Pull_Risk's int
        /// Weight throws FormatException.
        /// </summary>
        internal static EntArchMetric Pull_Metric(this XElement xmlObject,
            IEntArchRepo entArchRepo, EntArchElement parent) => new(entArchRepo, dummyXmlObject, parent)
            {
                Name = xmlObject.ValueToString(1),//metric
                Notes = xmlObject.ValueToString(4),//notes
                Type = xmlObject.ValueToString(2),//type
                Weight = xmlObject.ValueToDouble(3),//weight
                ParentId = xmlObject.ValueToInt(0),//objectID
            };
        #endregion

        #region ElementRequirement
        /// <summary>
        /// Takes its own Id from node 0 and the owning object id from node 1, the reverse of the
        /// other element child rows. With node 0 "7" and node 1 "3", Id becomes 7 and ParentId 3.
        /// LastUpdate is parsed as a full DateTime.
        /// </summary>
        internal static EntArchRequirement Pull_Requirement(this XElement xmlObject,
            IEntArchRepo entArchRepo, EntArchElement parent) => new(entArchRepo, dummyXmlObject, parent)
            {
                Id = xmlObject.ValueToInt(0),//requirementID
                Difficulty = xmlObject.ValueToString(7),//difficulty
                LastUpdate = xmlObject.ValueToDateTime(9),//lastUpdate
                Name = xmlObject.ValueToString(2),//requirement
                Notes = xmlObject.ValueToString(5),//notes
                Priority = xmlObject.ValueToString(8),//priority
                Stability = xmlObject.ValueToString(6),//stability
                Status = xmlObject.ValueToString(4),//status
                Type = xmlObject.ValueToString(3),//type
                ParentId = xmlObject.ValueToInt(1),//objectID
            };
        #endregion

        #region ElementResource
        /// <summary>
        /// The hour and Time columns are ints, so "7.5" throws FormatException. PercentComplete is
        /// a short: "100" parses, text above 32767 throws OverflowException, and nothing limits it
        /// to 100. Reads reach node 10, so 11 child nodes are needed.
        /// </summary>
        internal static EntArchResource Pull_Resource(this XElement xmlObject,
            IEntArchRepo entArchRepo, EntArchElement parent) => new(entArchRepo, dummyXmlObject, parent)
            {
                ActualHours = xmlObject.ValueToInt(10),//actualHours
                DateEnd = xmlObject.ValueToDateOnly(7),//dateEnd
                DateStart = xmlObject.ValueToDateOnly(6),//dateStart
                ExpectedHours = xmlObject.ValueToInt(9),//expectedHours
                History = xmlObject.ValueToString(8),//History
                Name = xmlObject.ValueToString(1),//resource
                Notes = xmlObject.ValueToString(4),//notes
                PercentComplete = xmlObject.ValueToShort(5),//percentComplete
                Role = xmlObject.ValueToString(2),//role
                Time = xmlObject.ValueToInt(3),//time
                ParentId = xmlObject.ValueToInt(0),//objectID
            };
        #endregion

        #region ElementRisk
        /// <summary>
        /// Weight is an int, unlike Pull_Metric, so only whole-number text parses.
        /// </summary>
        internal static EntArchRisk Pull_Risk(this XElement xmlObject,
            IEntArchRepo entArchRepo, EntArchElement parent) => new(entArchRepo, dummyXmlObject, parent)
            {
                Name = xmlObject.ValueToString(1),//risk
                Notes = xmlObject.ValueToString(4),//notes
                Type = xmlObject.ValueToString(2),//type
                Weight = xmlObject.ValueToInt(3),//weight
                ParentId = xmlObject.ValueToInt(0),//objectID
            };
        #endregion

        #region ElementScenario
        /// <summary>
        /// XMLContent takes the Value of node 6, which joins all descendant text. If that node
        /// holds nested elements instead of escaped text, only their text content is kept.
        /// </summary>
        internal static EntArchScenario Pull_Scenario(this XElement xmlObject,
            IEntArchRepo entArchRepo, EntArchElement parent) => new(entArchRepo, dummyXmlObject, parent)
            {
                Guid = xmlObject.ValueToString(5),//ea_guid
                Name = xmlObject.ValueToString(1),//scenario
                Notes = xmlObject.ValueToString(4),//notes
                Type = xmlObject.ValueToString(2),//type
                Weight = xmlObject.ValueToInt(3),//weight
                XMLContent = xmlObject.ValueToString(6),//xmlContent
                ParentId = xmlObject.ValueToInt(0),//objectID
            };
        #endregion

        #region ElementTest
        /// <summary>
        /// Type takes node 2, node 3 is not read, and reads stop at Guid in node 5, so 6 child
        /// nodes are needed.
        /// </summary>
        internal static EntArchTest Pull_Test(this XElement xmlObject,
            IEntArchRepo entArchRepo, EntArchElement parent) => new(entArchRepo, dummyXmlObject, parent)
            {
                Guid = xmlObject.ValueToString(5),//ea_guid
                Name = xmlObject.ValueToString(1),//test
                Notes = xmlObject.ValueToString(4),//notes
                Type = xmlObject.ValueToString(2),//result
                ParentId = xmlObject.ValueToInt(0),//objectID
            };
        #endregion
        #endregion


        #region Package
        /// <summary>
        /// A null parent, the default, stays null through the cast. ParentId comes from node 2 and
        /// Id from node 0. Created, LastLoadDate and LastSaveDate use DateTime.Parse, so empty text
        /// gives DateTime.MinValue. BatchLoad and BatchSave stay ints, and reads reach node 22, so
        /// 23 child nodes are needed.
        /// </summary>
        internal static EntArchPackage Pull_Package(this XElement xmlObject, IEntArchRepo entArchRepo, EntArchPackage parent = null) => new(entArchRepo, dummyXmlObject, (EntArchBranchEntity)parent)
        {
            ParentId = xmlObject.ValueToInt(2), //parent_ID
            Name = xmlObject.ValueToString(1), //Name
            Id = xmlObject.ValueToInt(0), //packageID
            Guid = xmlObject.ValueToString(6), //ea_guid            
            Notes = xmlObject.ValueToString(5), //NoteS
            BatchLoad = xmlObject.ValueToInt(22),//batchload
            BatchSave = xmlObject.ValueToInt(21),//batchsave
            CodePath = xmlObject.ValueToString(17),//codepath
            Created = xmlObject.ValueToDateTime(3),//Created
            IsControlled = xmlObject.ValueToBool(8),//isControlled
            LastLoadDate = xmlObject.ValueToDateTime(9),//lastLoadDate
            LastSaveDate = xmlObject.ValueToDateTime(10),//lastSaveDate
            LogXML = xmlObject.ValueToBool(16),//logXML
            Owner = xmlObject.ValueToString(13),//Owner
            TreePos = xmlObject.ValueToInt(19),//TPos
            UMLVersion = xmlObject.ValueToString(14),//UMLVersion
            UseDTD = xmlObject.ValueToBool(15),//useDTD
            Version = xmlObject.ValueToString(11),//Version
            XMLPath = xmlObject.ValueToString(7),//XMLPath
        };
        #endregion
        #endregion
        #endregion
    }
}
