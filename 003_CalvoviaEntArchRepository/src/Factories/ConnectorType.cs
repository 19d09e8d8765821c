/*
 * Two connector kinds with implicit values: Association is 0 and Realisation is 1.
 */
namespace Calvovia.EntArch.Repository.Factories;

public enum ConnectorType
{
	Association,
	Realisation
}
