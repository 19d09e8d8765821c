using System.ComponentModel.Design;

using Calvovia.EntArch.Repository.Entity._Extensions;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Package;

namespace Calvovia.EntArch.Repository.Factories
{
    /// <summary>
    /// Rozšiřující metody pro EntArchElement - tvorba listů stromové struktury
    /// </summary>
    public static class EntArchFactoryElements
    {
        /// <summary>
        /// Vygeneruje Element, pokusí se zaevidovat do databáze.
        /// </summary>
        /// <param name="parent">Element</param>
        /// <param name="name">Název</param>
        /// <param name="type">Datový typ</param>
        /// <param name="stereotype">Stereotyp</param>
        /// <param name="notes">Poznámky</param>
        /// <returns>Nový element</returns>
        public static async Task<EntArchElement> InsertElementAsync(this EntArchElement parent, string name, string type, string stereotype = "", string notes = "")
        {
            // Creates a child element under an element, with no TreePos assigned here.
            EntArchElement element = new EntArchElement()
            {
                Name = name,
                Type = type,
                Stereotype = stereotype,
                Notes = notes
            };

            // Only a null message from InsertAsync means the element was recorded.
            string message = await parent.InsertAsync(element);
            
            // On failure the new element is not returned, and the message is passed on in the
            // exception.
            if (message is not null) throw new InvalidOperationException(message);

            return element;
        }


        /// <summary>
        /// Vygeneruje Element, pokusí se zaevidovat do databáze.
        /// </summary>
        /// <param name="parent">Package</param>
        /// <param name="name">Název</param>
        /// <param name="type">Datový typ</param>
        /// <param name="stereotype">Stereotyp</param>
        /// <param name="notes">Poznámky</param>
        /// <returns>Nový element</returns>
        public static async Task<EntArchElement> InsertElementAsync(this EntArchPackage parent, string name, string type, string stereotype = "", string notes = "")
        {
            // Same fields as the element overload, but this one is added under a package.
            EntArchElement element = new EntArchElement()
            {
                Name = name,
                Type = type,
                Stereotype = stereotype,
                Notes = notes
            };

            // The package overload of InsertAsync is used, with the same null-on-success rule.
            string message = await parent.InsertAsync(element);

            // A non-null message becomes an InvalidOperationException.
            if (message is not null) throw new InvalidOperationException(message);

            return element;
        }

    }
}
