/*
 * Counts the allowers that still override forbidders. A forbidder blocks only the allowers present
 * when it is added, and an allower added later starts clear of every existing forbidder. Each
 * allower keeps the set of forbidders added after it, and num_allowed_ counts the allowers whose
 * set is empty. Allowed is true while that count is above zero. For example, AddAllower(A) gives
 * 1, AddForbidder(F) gives 0, and RemoveForbidder(F) gives 1 again.
 */
using System.Collections.Generic;

namespace Ixralin.Inputs
{
    public class AllowerGroup
    {
        private class AllowerData
        {
            /// <summary>
            /// Marks an allower that was removed while still blocked, so RemoveForbidder deletes it
            /// instead of counting it again.
            /// </summary>
            public bool Removed;
            public bool HasForbidders => Forbidders.Count > 0;
            public HashSet<IForbidder> Forbidders = new HashSet<IForbidder>();
        }

        public bool Allowed => num_allowed_ > 0;

        private Dictionary<IAllower, AllowerData> allowers_ = new Dictionary<IAllower, AllowerData> ();
        private int num_allowed_ = 0;

        public void AddAllower(IAllower allower)
        {
            // Re-adding an allower resets its data, which clears its forbidders and Removed. It is
            // counted again only if it was blocked, because an unblocked allower is already
            // counted.
            if(allowers_.TryGetValue(allower, out AllowerData allower_data))
            {
                if (allower_data.HasForbidders)
                {
                    ++num_allowed_;
                }
                allowers_[allower] = new AllowerData();
            }
            else
            {
                allowers_.Add(allower, new AllowerData());
                ++num_allowed_;
            }
        }

        public void RemoveAllower(IAllower allower)
        {
            if(allowers_.TryGetValue(allower, out AllowerData allower_data))
            {
                if (allower_data.HasForbidders)
                {
                    allower_data.Removed = true;
                }
                else
                {
                    --num_allowed_;
                    allowers_.Remove(allower);
                }
            }
        }

        public void AddForbidder(IForbidder forbidder)
        {
            foreach(AllowerData allower_data in allowers_.Values)
            {
                // Only an allower that goes from clear to blocked is uncounted, so adding the same
                // forbidder twice leaves the set and the count unchanged.
                if(!allower_data.HasForbidders)
                {
                    --num_allowed_;
                }
                allower_data.Forbidders.Add(forbidder);
            }
        }

        public void RemoveForbidder(IForbidder forbidder)
        {
            // Keys are collected here and removed after the loop, because a Dictionary cannot be
            // changed while it is being enumerated.
            List<IAllower> to_be_removed = new List<IAllower>();
            foreach(KeyValuePair<IAllower, AllowerData> pair in allowers_)
            {
                AllowerData allower_data = pair.Value;
                if (allower_data.Forbidders.Contains(forbidder))
                {
                    allower_data.Forbidders.Remove(forbidder);
                    if(!allower_data.HasForbidders)
                    {
                        if (allower_data.Removed)
                        {
                            to_be_removed.Add(pair.Key);
                        }
                        else
                        {
                            ++num_allowed_;
                        }
                    }
                }
            }
            foreach(IAllower allower in to_be_removed)
            {
                allowers_.Remove(allower);
            }
        }
    }
}
