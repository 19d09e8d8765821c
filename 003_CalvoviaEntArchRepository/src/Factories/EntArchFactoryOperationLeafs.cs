/*
 * Adds child records to an operation: postconditions, preconditions and parameters. Each method
 * builds the record, passes it to the parent's InsertAsync and throws InvalidOperationException
 * with the returned message when that message is not null. Pre- and postconditions get their Type
 * text from ConstraintType.ToName(). Only parameters are given a TreePos, which keeps them in
 * order under the operation.
 */
using Calvovia.EntArch.Repository.Entity._Extensions;
using Calvovia.EntArch.Repository.Entity.Operation;

namespace Calvovia.EntArch.Repository.Factories
{
    /// <summary>
    /// Rozšiřující metody pro EntArchOperation - tvorba listů stromové struktury
    /// </summary>
    public static class EntArchFactoryOperationLeafs
    {
        /// <summary>
        /// Works the same way as InsertPreAsync except for the record class it creates; in both,
        /// the constraint type must be passed and has no default.
        /// </summary>
        public static async Task<EntArchOperationPost> InsertPostAsync(this EntArchOperation parent, string name, ConstraintType type, string notes = "")
        {
            EntArchOperationPost operationPost = new EntArchOperationPost()
            {
                Name = name,
                Type = type.ToName(),
                Notes = notes
            };

            string message = await parent.InsertAsync(operationPost);
            if (message is not null) throw new InvalidOperationException(message);

            return operationPost;
        }

        public static async Task<EntArchOperationPre> InsertPreAsync(this EntArchOperation parent, string name, ConstraintType type, string notes = "")
        {
            EntArchOperationPre operationPre = new EntArchOperationPre()
            {
                Name = name,
                Type = type.ToName(),
                Notes = notes
            };

            string message = await parent.InsertAsync(operationPre);
            if (message is not null) throw new InvalidOperationException(message);

            return operationPre;
        }


        /// <summary>
        /// The parameter type is free text; the parameter goes after the existing ones, as a new
        /// attribute does.
        /// </summary>
        public static async Task<EntArchParameter> InsertParameterAsync(this EntArchOperation parent, string name, string type, string notes = "")
        {
            // The new position is one past the highest existing TreePos: with no parameters,
            // maxTpos starts at -1 and the first one gets 0, and with positions 0, 1 and 4 the new
            // one gets 5.
            var currentParameters = await parent.GetParametersAsync(false);
            var maxTpos = currentParameters.Any() ? currentParameters.Max(x => x.TreePos) : -1;

            EntArchParameter operationParameter = new EntArchParameter()
            {
                Name = name,
                Type = type,
                Notes = notes,
                TreePos = ++maxTpos
            };

            string message = await parent.InsertAsync(operationParameter);
            if (message is not null) throw new InvalidOperationException(message);

            return operationParameter;
        }

    }



}
