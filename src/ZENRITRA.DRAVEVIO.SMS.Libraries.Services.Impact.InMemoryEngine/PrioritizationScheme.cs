/*
 * Holds a scheme's objectives and derives its measures and splits by walking down from the single
 * objective that has no parent.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Dynamic;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class PrioritizationScheme
    {
        public System.Guid PrefSet_ID { get; set; }
        public string Name { get; set; }
        public System.Guid PrioritizationSchemeOwnerID { get; set; }
        public Nullable<int> Role_ID { get; set; }

        public virtual ICollection<PSObjective> PSObjectives { get; set; }

        private PSObjective m_MainObjective;

        public PrioritizationScheme()
        {
            this.PSObjectives = new HashSet<PSObjective>();
        }

        [fNotSql]
        public System.Collections.ArrayList Measures
        {
            get
            {
                System.Collections.ArrayList arr = new System.Collections.ArrayList();

                // Builds a new list on every read by collecting from the main objective's subtree,
                // so the result follows the current objectives and changes made to it are not
                // kept.
                this.MainObjective.GetMeasuresAmongSubobjectives(arr);

                return arr;
            }
        }

        [fNotSql]
        public System.Collections.ArrayList Splits
        {
            get
            {
                System.Collections.ArrayList arr = new System.Collections.ArrayList();

                this.MainObjective.GetSplitsAmongSubobjectives(arr);

                return arr;
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when no objective lacks a parent, including when the
        /// set is empty; if several do, whichever the set yields first is picked.
        /// </summary>
        public PSObjective MainObjective { get { return this.PSObjectives.First(o => o.ParentObjective == null); } }
    }
}
