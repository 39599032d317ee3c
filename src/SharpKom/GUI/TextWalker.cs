using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SharpKom.Types;

namespace SharpKom.GUI
{
    /// <summary>
    /// Finds a text in the comment tree around another, from the text statuses (the cache's, else the server's),
    /// linked as the tree view links them: a text's parent is the last text it comments or footnotes that exists,
    /// its children the texts that have it as their parent, by number. The global siblings of a text are the
    /// texts at its depth in the whole thread, in the order the tree view lays them out (top to bottom).
    /// </summary>
    public class TextWalker
    {
        public enum SearchMode { Root, Parent, FirstChild, PreviousGlobalSibling, NextGlobalSibling }

        private const int TimeoutMilliseconds = 30000;
        private readonly Server.Server server;
        private readonly Dictionary<uint, Text_Stat_10> stats = new Dictionary<uint, Text_Stat_10>();

        private TextWalker(Server.Server server)
        {
            this.server = server;
        }

        /// <summary>Finds the text on a worker thread and calls back there with its number, 0 when there is none.</summary>
        public static void Find(Server.Server server, uint textNo, SearchMode mode, Action<uint> found)
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                uint result = 0;
                try
                {
                    result = new TextWalker(server).Find(textNo, mode);
                }
                catch (Exception e)
                {
                    Server.SharpKomLog.Log("TextWalker: " + e);
                }
                found(result);
            });
        }

        private uint Find(uint textNo, SearchMode mode)
        {
            if (Stat(textNo) == null)
                return 0;
            switch (mode)
            {
                case SearchMode.Parent:
                    return ParentOf(textNo);
                case SearchMode.Root:
                    uint root = RootOf(textNo);
                    return root == textNo ? 0 : root;
                case SearchMode.FirstChild:
                    return ChildrenOf(textNo).FirstOrDefault();
                default:
                    var level = new List<uint> { RootOf(textNo) };
                    var seen = new HashSet<uint>(level);
                    while (level.Count > 0 && !level.Contains(textNo))
                        level = ChildrenOf(level).Where(seen.Add).ToList();
                    int i = level.IndexOf(textNo) + (mode == SearchMode.NextGlobalSibling ? 1 : -1);
                    return level.Contains(textNo) && i >= 0 && i < level.Count ? level[i] : 0;
            }
        }

        /// <summary>The last text that this one comments or footnotes and that exists, 0 when none.</summary>
        private uint ParentOf(uint textNo)
        {
            var parents = Links<Misc_Info_1.IReferencingText_to>(textNo);
            Fetch(parents);
            return parents.LastOrDefault(p => Stat(p) != null);
        }

        private uint RootOf(uint textNo)
        {
            var seen = new HashSet<uint> { textNo };
            for (uint parent = ParentOf(textNo); parent != 0 && seen.Add(parent); parent = ParentOf(parent))
                textNo = parent;
            return textNo;
        }

        private List<uint> ChildrenOf(uint textNo)
        {
            return ChildrenOf(new[] { textNo });
        }

        /// <summary>The children of each text in turn, each text's by number.</summary>
        private List<uint> ChildrenOf(IList<uint> texts)
        {
            var links = texts.SelectMany(Links<Misc_Info_1.IReferencingText_in>).ToList();
            Fetch(links);
            Fetch(links.SelectMany(Links<Misc_Info_1.IReferencingText_to>));
            return texts.SelectMany(t => Links<Misc_Info_1.IReferencingText_in>(t).Distinct().OrderBy(c => c).Where(c => ParentOf(c) == t)).ToList();
        }

        private List<uint> Links<T>(uint textNo) where T : Misc_Info_1.IReferencingText
        {
            var stat = Stat(textNo);
            return stat == null ? new List<uint>() : stat.misc_info.Select(m => m.Item).OfType<T>().Select(r => (uint)r.Item).ToList();
        }

        private Text_Stat_10 Stat(uint textNo)
        {
            Fetch(new[] { textNo });
            lock (stats)
                return stats[textNo];
        }

        /// <summary>Gets the statuses of the texts not yet known, all at once, and waits for them (null for a text that is gone).</summary>
        private void Fetch(IEnumerable<uint> texts)
        {
            List<uint> missing;
            lock (stats)
                missing = texts.Distinct().Where(t => !stats.ContainsKey(t)).ToList();
            if (missing.Count == 0)
                return;
            var done = new CountdownEvent(missing.Count);
            foreach (uint textNo in missing)
                server.GetTextStatAsync(textNo, text =>
                {
                    lock (stats)
                        stats[text.TextNo] = text.TextStat;
                    done.Signal();
                });
            if (!done.Wait(TimeoutMilliseconds))
                throw new TimeoutException("No text status from the server.");
        }
    }
}
