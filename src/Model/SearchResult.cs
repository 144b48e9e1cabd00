/*
 * One search hit: the owning section, display text, and the page type and argument used when it is
 * selected.
 */
using System;

namespace Common.Model
{
    public class SearchResult
    {
        public ISection Section { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public Type SelectionPageType { get; set; }
        public Object SelectionArguments { get; set; }
    }
}
