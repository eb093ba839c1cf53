/*
 * Collects nested timings and writes a summary through Trace. Start pushes a header and a running
 * Stopwatch, and Stop pops both, adding the elapsed time to a total for that header with the
 * header below it recorded as its parent. Reset clears everything and names the section whose
 * total counts as 100%. DisplayTotals links parents to children, computes the percentages and
 * writes one line per header. Because the public methods carry Conditional("DEBUG"), calls to them
 * are compiled out of builds without that symbol.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace SurveyToGo
{
    public class Performance
    {
        /// <summary>
        /// One shared instance; DisplayTotals adds "Static " to its title when it runs on this one.
        /// </summary>
        public static Performance Instance { get { return sInstance; } }

        private static Performance sInstance = new Performance();
        /// <summary>
        /// Start and Stop must be paired in nesting order, since Stop always closes the most recent
        /// Start.
        /// </summary>
        [Conditional("DEBUG")]
        public void Start(string inHeader)
        {
            var sw = new Stopwatch();
            _Headers.Push(inHeader);
            _StopWatch.Push(sw);
            sw.Start();
        }
        /// <summary>
        /// Calling Stop with nothing started makes Pop throw, and the empty catch ignores it.
        /// </summary>
        [Conditional("DEBUG")]
        public void Stop()
        {
            try
            {
                var sw = _StopWatch.Pop();
                sw.Stop();
                var header = _Headers.Pop().Trim();


                DurCount counter;
                // Totals are keyed by the trimmed header, and the parent is recorded trimmed from the
                // header still on the stack. The parent is taken only at the first Stop
                // for that header, and later calls add to the count and duration.
                if (!_Totals.TryGetValue(header, out counter))
                {
                    // For example, Start("A"), Start("B"), Stop() records B with count 1 and
                    // parent "A", and sMaxLevel becomes 1, the number of headers still open.
                    counter = new DurCount(1, sw.Elapsed.TotalMilliseconds, _Headers.Count > 0 ? _Headers.Peek().Trim() : "");
                    _Totals[header] = counter;
                    sMaxLevel = Math.Max(_Headers.Count, sMaxLevel);
                }
                else
                {
                    counter.Duration += sw.Elapsed.TotalMilliseconds;
                    counter.Count++;
                }
            }
            catch { }
        }
        private Stack<Stopwatch> _StopWatch = new Stack<Stopwatch>();
        private Stack<string> _Headers = new Stack<string>();
        private StringBuilder _Builder = new StringBuilder();
        private Dictionary<string, DurCount> _Totals = new Dictionary<string, DurCount>();

        /// <summary>
        /// Largest number of sections still open when a header was first stopped; Reset sets it
        /// back to 0.
        /// </summary>
        private int sMaxLevel;

        /// <summary>
        /// Total for one header: call count, summed milliseconds, share of the Reset section's
        /// total, and the parent and child links that DisplayTotals fills in.
        /// </summary>
        private class DurCount
        {
            public DurCount(int inCount, double inDuration, string inParent)
            {
                this.Count = inCount;
                this.Duration = inDuration;
                this.ParentName = inParent;
                this.Percent = 0;
                this.Children = new List<DurCount>();
            }

            public double Percent;
            public double Duration;
            public int Count;

            public string ParentName;
            public DurCount Parent;
            public List<DurCount> Children;


            /// <summary>
            /// Level counts parents up to the root and Depth counts the longest chain of children
            /// below, so a node with no children has level equal to depth and gets the "
            /// &lt;&lt;--" marker; the duration is shown as minutes:seconds:milliseconds.
            /// </summary>
            public override string ToString()
            {
                var level = Level;
                var depth = Depth + level;
                var dt = TimeSpan.FromMilliseconds(Duration);
                return String.Format("Count[{0,6}], Duration[{1} - {3:00.00}%], Level[{4,2}/{5,-2}] Parent[{2}] {6}",
                    Count, String.Format("{0:00}:{1:00}:{2:000}", (int)dt.TotalMinutes, dt.Seconds, dt.Milliseconds)
                    , ParentName, Percent, Level, depth, level == depth ? " <<--" : "");
            }
            private int Level { get { return Parent == null ? 0 : Parent.Level + 1; } }
            private int Depth
            {
                get
                {
                    int result = 0;
                    foreach (var item in Children)
                    {
                        result = Math.Max(result, item.Depth + 1);
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Header set by Reset whose total is the base for every percentage.
        /// </summary>
        private string Parent;
        private long sStartingTime;
        private long sLastDisplay;
        /// <summary>
        /// Writes a line of column titles, stops any running stopwatches and clears all stacks and
        /// totals, so any section open at the time is dropped.
        /// </summary>
        [Conditional("DEBUG")]
        public void Reset(string inParent)
        {
            try
            {
                Trace.WriteLine(String.Format("[PERF] [{5,3}]{3}  {0,-30} {4} {6} -- {1} -- {2} ",
                    "Title", "Elapsed Total", "Elapsed Section", "", "".PadLeft(27), "TID", "Elapsed Last"));
            }
            catch { }
            sStartingTime = DateTime.Now.Ticks;
            sLastDisplay = DateTime.Now.Ticks;
            sMaxLevel = 0;
            Parent = inParent;
            foreach (var sw in _StopWatch)
            {
                sw.Stop();
            }
            _StopWatch.Clear();
            _Headers.Clear();
            _Builder.Remove(0, _Builder.Length);
            _Totals.Clear();
        }

        /// <summary>
        /// Percent is each total divided by the Reset section's total, so 50 ms under a 200 ms
        /// section gives 25. A missing Reset section, or a ParentName with no entry of its own,
        /// throws KeyNotFoundException, which the catch ignores, so the output ends there.
        /// </summary>
        [Conditional("DEBUG")]
        public void DisplayTotals()
        {
            try
            {
                var longest = 0;
                var totalDur = _Totals[Parent].Duration;

                foreach (var kvp in _Totals)
                {
                    longest = Math.Max(longest, kvp.Key.Length);
                    kvp.Value.Percent = 100 * (kvp.Value.Duration / (double)totalDur);

                    if (!string.IsNullOrEmpty(kvp.Value.ParentName))
                    {
                        kvp.Value.Parent = _Totals[kvp.Value.ParentName];
                        _Totals[kvp.Value.ParentName].Children.Add(kvp.Value);
                    }
                }

                // Pads keys to two characters past the longest one: with a longest key of 10 the
                // format becomes "[PERF] {0,-12}: {1}".
                longest += 2;
                string header = String.Format("[PERF] {{0,-{0}}}: {{1}}", longest);

                Trace.WriteLine(String.Format("[PERF] {2}Performance [{0}], Levels[{1}] Totals: \n",
                    Parent, sMaxLevel, this == Performance.Instance ? "Static " : string.Empty));

                foreach (var kvp in _Totals)
                {
                    Trace.WriteLine(String.Format(header, kvp.Key, kvp.Value));
                }
            }
            catch { }
        }
    }
}
