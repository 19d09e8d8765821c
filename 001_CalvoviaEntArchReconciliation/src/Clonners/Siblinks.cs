using System.Text;
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Package;

namespace Calvovia.EntArch.Reconciliation.Clonners;

/// <summary>
/// Zajišťuje vazby mezi originálními a klonovanými objekty.
/// </summary>
public static class Siblinks {

	/// <summary>
	/// Clones siblings to linking connector to cloned object
	/// </summary>
	/// <param name="siblinks">List of siblings</param>
	public static void SiblingToClonedConnector(List<Siblink> siblinks) {
		// Only clones already stored in a repository are linked; a null clone or a clone without a
		// repository is skipped.
		foreach (var siblink in siblinks) {
			if (siblink.ClnObj?.Repository == null) continue;
			// Packages and diagrams keep the original's Guid in Version, not in a connector, so
			// PackageSiblinks and DiagramSiblinks read it back from there; a missing original
			// stores an empty string.
			if (siblink.ClnObj is EntArchPackage clnPkg) {
				clnPkg.Version = (siblink.OrgObj as EntArchPackage)?.Guid ?? "";
				clnPkg.UpdateAsync().Wait();
			}
			if (siblink.ClnObj is EntArchDiagram clnDgr) {
				clnDgr.Version = (siblink.OrgObj as EntArchDiagram)?.Guid ?? "";
				clnDgr.UpdateAsync().Wait();
			}
			if (siblink.ClnObj is EntArchElement clnElm && siblink.OrgObj is EntArchElement orgElm) {
				StringBuilder cloned = new();
				cloned.AppendLine($"{Siblink.KindEntArchElement};{orgElm.Guid};{clnElm.Guid}");
				foreach (EntArchElementTaggedValue etgClone in clnElm.GetTaggedValuesAsync(false).Result) {
					EntArchElementTaggedValue orgEtg = siblinks.Where(x => x.ClnObj == etgClone).Single().OrgObj as EntArchElementTaggedValue;
					if (orgEtg != null) cloned.AppendLine($"{Siblink.KindElementTaggedValue};{orgEtg.Guid};{etgClone.Guid}");
				}
				foreach (EntArchAttribute attClone in clnElm.GetAttributesAsync(false).Result) {
					// Single throws unless each cloned attribute appears in siblinks exactly once,
					// so the list must also hold every sub-item of the clone.
					EntArchAttribute orgAtt = siblinks.Where(x => x.ClnObj == attClone).Single().OrgObj as EntArchAttribute;
					if (orgAtt != null) cloned.AppendLine($"{Siblink.KindEntArchAttribute};{orgAtt.Guid};{attClone.Guid}");
					foreach (EntArchAttributeTaggedValue atgClone in attClone.GetTaggedValuesAsync(false).Result) {
						EntArchAttributeTaggedValue orgAtg = siblinks.Where(x => x.ClnObj == atgClone).Single().OrgObj as EntArchAttributeTaggedValue;
						if (orgAtg != null) cloned.AppendLine($"{Siblink.KindEntArchAttributeTaggedValue};{orgAtg.Guid};{atgClone.Guid}");
					}
					foreach (EntArchAttributeConstraint acnClone in attClone.GetConstraintsAsync(false).Result) {
						EntArchAttributeConstraint orgAcn = siblinks.Where(x => x.ClnObj == acnClone).Single().OrgObj as EntArchAttributeConstraint;
						// Constraints are recorded by Id, not Guid, unlike the other parts.
						if (orgAcn != null) cloned.AppendLine($"{Siblink.KindEntArchAttributeConstraint};{orgAcn.Id};{acnClone.Id}");
					}
				}
				foreach (EntArchOperation oprClone in clnElm.GetOperationsAsync(false).Result) {
					EntArchOperation orgOpr = siblinks.Where(x => x.ClnObj == oprClone).Single().OrgObj as EntArchOperation;
					if (orgOpr != null) cloned.AppendLine($"{Siblink.KindEntArchOperation};{orgOpr.Guid};{oprClone.Guid}");
					foreach (EntArchParameter opaClone in oprClone.GetParametersAsync(false).Result) {
						EntArchParameter orgOpa = siblinks.Where(x => x.ClnObj == opaClone).Single().OrgObj as EntArchParameter;
						if (orgOpa != null) cloned.AppendLine($"{Siblink.KindEntArchParameter};{orgOpa.Guid};{opaClone.Guid}");
						foreach (EntArchParameterTaggedValue optClone in opaClone.GetTaggedValuesAsync().Result) {
							EntArchParameterTaggedValue orgOpt = siblinks.Where(x => x.ClnObj == optClone).Single().OrgObj as EntArchParameterTaggedValue;
							if (orgOpt != null) cloned.AppendLine($"{Siblink.KindEntArchParameterTaggedValue};{orgOpt.Guid};{optClone.Guid}");
						}
					}
					foreach (EntArchOperationTaggedValue otgClone in oprClone.GetTaggedValuesAsync(false).Result) {
						EntArchOperationTaggedValue orgOtg = siblinks.Where(x => x.ClnObj == otgClone).Single().OrgObj as EntArchOperationTaggedValue;
						if (orgOtg != null) cloned.AppendLine($"{Siblink.KindEntArchOperationTaggedValue};{orgOtg.Guid};{otgClone.Guid}");
					}
				}
				// Each note line is "code;originalGuid;cloneGuid", for example
				// "att;{orgGuid};{clnGuid}", which ElementSiblinks splits on ';' and on
				// Environment.NewLine.
				EntArchConnector cnnClone = new(null, null) {
					Name = "",
					Type = "Dependency",
					Stereotype = "Cloned",
					MetaType = "Cloned",
					StartId = clnElm.Id,
					EndId = (siblink.OrgObj as EntArchElement)!.Id,
					Notes = cloned.ToString()
				};
				// The connection runs from the clone to the original, matching StartId;
				// ElementSiblinks finds it by StartId equal to the clone's Id.
				cnnClone.ConnectAsync(clnElm, orgElm).Wait();
			}
		}
	}

	/// <summary>
	/// Vypočítá všechny existující vazby mezi objekty z originálu a klonu.
	/// </summary>
	/// <param name="entity">Objekt podřízený v Branchi (originál nebo klon)</param>
	/// <returns>Seznam reprezentující straé vazby</returns>
	/// <exception cref="ArgumentException"></exception>
	public static List<Siblink> SiblinksFromConnector(EntArchBranchEntity entity) => entity switch {
		EntArchPackage package => PackageSiblinks(package),
		EntArchElement element => ElementSiblinks(element),
		EntArchDiagram diagram => DiagramSiblinks(diagram),
		_ => throw new ArgumentException($"Entita {entity} nemá odkaz na originál", entity.ToString())
	};
	private static List<Siblink> PackageSiblinks(EntArchPackage package) {
		List<Siblink> siblinks = [];
		// Packages with no Guid in Version produce no entry of their own, but their children are
		// still searched.
		if (Guid.TryParse(package.Version, out _))
			siblinks.Add(new(Siblink.KindEntArchPackage, package.Version, package.Guid));
		foreach (EntArchPackage subPackage in package.GetPackagesAsync(false).Result) {
			siblinks.AddRange(PackageSiblinks(subPackage));
		}
		foreach (EntArchElement element in package.GetElementsAsync(false).Result) {
			// An element added to the copy has no «Cloned» link to an original, so it adds no
			// siblinks and compares as an Insert item.
			if (ClonedConnector(element) is { } clnConnector)
				siblinks.AddRange(ConnectorSiblinks(clnConnector));
		}
		foreach (EntArchDiagram diagram in package.GetDiagramsAsync(false).Result) {
			// A diagram added to the copy has no original's Guid in Version, so, like an element,
			// it adds no siblinks and compares as an Insert item.
			if (Guid.TryParse(diagram.Version, out _))
				siblinks.AddRange(DiagramSiblinks(diagram));
		}

		return siblinks;
	}

	/// <summary>
	/// Vrací všechny klonované vazby (siblinks).
	/// </summary>
	/// <param name="target">Klonovaný element</param>
	/// <returns>List all siblinks</returns>
	/// <exception cref="ArgumentException"></exception>
	public static List<Siblink> ElementSiblinks(EntArchElement target) =>
		ConnectorSiblinks(ClonedConnector(target) ?? throw new ArgumentException("Element namá vazbu na originál"));

	/// <summary>
	/// The element's outgoing Cloned dependency, or null; SingleOrDefault throws if it has more
	/// than one.
	/// </summary>
	private static EntArchConnector? ClonedConnector(EntArchElement target) =>
		target.GetConnectorsAsync(false).Result
			.Where(x => x.Type == "Dependency" && x.Stereotype == "Cloned")
			.Where(x => x.StartId == target.Id)
			.SingleOrDefault();

	private static List<Siblink> ConnectorSiblinks(EntArchConnector clnConnector) {
		List<Siblink> siblinks = [];
		// Notes are written with AppendLine, so splitting on Environment.NewLine only works if
		// reading happens on a platform with the same line ending.
		foreach (string line in clnConnector.Notes.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries)) {
			string[] codes = line.Split(';');
			if (codes.Length != 3) continue; // Toto jsou krmdy poznámky, nikoliv klonovací "Kódy" 
			siblinks.Add(new(codes[0], codes[1], codes[2])); // codes: [0]=Typ (elm, att, atg, opr,...) [1]=originál-Guid [2]=klon-Guid
		}
		return siblinks;
	}

	private static List<Siblink> DiagramSiblinks(EntArchDiagram diagram) {
		// Unlike packages, a diagram without a Guid in Version is an error.
		if (!Guid.TryParse(diagram.Version, out _)) throw new ArgumentException("Diagram namá odkaz na originál");
		return [new(Siblink.KindEntArchDiagram, diagram.Version, diagram.Guid)];
	}
}
