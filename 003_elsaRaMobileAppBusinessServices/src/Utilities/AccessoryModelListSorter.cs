/*
 * Orders accessory models so that each item is followed directly by its accessories, depth first.
 * Top-level items are those with a blank parent id, or whose parent id matches no item in the
 * input. Siblings at each level are ordered by ItemNo.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Utilities
{
    public class AccessoryModelListSorter<T> where T : IAccessoryModel
    {
        private readonly List<T> input;
        private List<T> output;

        public AccessoryModelListSorter(List<T> input)
        {
            this.input = input ?? throw new NullReferenceException(nameof(input));
        }

        public List<T> Sort()
        {
            if (input.Any(a => a == null))
                throw new NullReferenceException();

            // Roots are walked from last to first, so inserting a root's descendants never moves
            // the roots that are still to be handled.
            output = input.Where(a => string.IsNullOrWhiteSpace(a.ParentContItemRecId) || !input.Any(b => b.ContItemRecId == a.ParentContItemRecId)).OrderBy(a => a.ItemNo).ToList();

            for (int i = output.Count - 1; i >= 0; i--)
            {
                AddAccessories(output[i], i);
            }

            return output.ToList();
        }

        /// <summary>
        /// Inserts the children of a parent right after it, recursing into each child, and returns
        /// how many descendants it inserted. Example: roots A (index 0) and B, where A has children
        /// A1 and A2 and A1 has child A1a. The output becomes A, A1, A1a, A2, B, and the call for A
        /// returns 3.
        /// </summary>
        private int AddAccessories(T parent, int i)
        {
            var kiddies = input.Where(a => a.ParentContItemRecId == parent.ContItemRecId).OrderBy(a => a.ItemNo);
            var added = 1;

            foreach (var kid in kiddies)
            {
                output.Insert(i + added, kid);
                ++added;

                // The child sits at index i + added - 1, so its own descendants go after it; their
                // count moves the next sibling further down.
                var childAdded = AddAccessories(kid, i + added - 1);
                added += childAdded;
            }

            return added - 1;
        }
    }
}
