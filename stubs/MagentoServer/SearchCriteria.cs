// Stands in for the store's Magento 2 REST server: the searchCriteria query (filter groups, sort orders, paging) of its list calls.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace MagentoServer;

/// <summary>
/// Parses searchCriteria query keys into filter groups, sort orders and paging, then filters, sorts
/// and pages in-memory JSON objects and answers them with the criteria echoed back and total_count
/// counted before paging.
/// </summary>
public class Filter
{
    public string field = "", value = "", condition_type = "eq";
}

public class SearchCriteria
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly Regex FilterKey = new(@"^searchCriteria\[filter_?groups\]\[(\d+)\]\[filters\]\[(\d+)\]\[(field|value|condition_?type)\]$", RegexOptions.IgnoreCase);
    static readonly Regex SortKey = new(@"^searchCriteria\[sort_?orders\]\[(\d+)\]\[(field|direction)\]$", RegexOptions.IgnoreCase);

    // Filters of one group are OR'ed, groups are AND'ed.
    public SortedDictionary<int, SortedDictionary<int, Filter>> Groups = new();
    public SortedDictionary<int, string[]> Sorts = new();
    public int? PageSize, CurrentPage;

    // Keys may come with a leading space (the app writes "& searchCriteria..."), and both spellings
    // (filterGroups/conditionType and filter_groups/condition_type) are used.
    public static SearchCriteria Parse(IQueryCollection query)
    {
        var sc = new SearchCriteria();
        foreach (var pair in query)
        {
            var key = pair.Key.Trim();
            var value = pair.Value.LastOrDefault() ?? "";
            var m = FilterKey.Match(key);
            if (m.Success)
            {
                var group = sc.Groups.TryGetValue(int.Parse(m.Groups[1].Value), out var g) ? g : sc.Groups[int.Parse(m.Groups[1].Value)] = new();
                var filter = group.TryGetValue(int.Parse(m.Groups[2].Value), out var f) ? f : group[int.Parse(m.Groups[2].Value)] = new Filter();
                var part = m.Groups[3].Value.ToLowerInvariant();
                if (part == "field") filter.field = value.Trim();
                else if (part == "value") filter.value = value;
                else filter.condition_type = value.Trim().ToLowerInvariant();
                continue;
            }
            m = SortKey.Match(key);
            if (m.Success)
            {
                var sort = sc.Sorts.TryGetValue(int.Parse(m.Groups[1].Value), out var s) ? s : sc.Sorts[int.Parse(m.Groups[1].Value)] = new[] { "", "ASC" };
                sort[m.Groups[2].Value.Equals("field", StringComparison.OrdinalIgnoreCase) ? 0 : 1] = value.Trim();
                continue;
            }
            if (Regex.IsMatch(key, @"^searchCriteria\[page_?size\]$", RegexOptions.IgnoreCase) && int.TryParse(value, out var size)) sc.PageSize = size;
            if (Regex.IsMatch(key, @"^searchCriteria\[current_?page\]$", RegexOptions.IgnoreCase) && int.TryParse(value, out var page)) sc.CurrentPage = page;
        }
        return sc;
    }

    // Answers { items, search_criteria, total_count } as Magento does.
    public JsonObject Apply(IEnumerable<JsonObject> all)
    {
        var matched = all.Where(o => Groups.Values.All(g => g.Values.Any(f => Match(Values(o, f.field), f)))).ToList();
        IOrderedEnumerable<JsonObject> ordered = null;
        var comparer = Comparer<string>.Create(Compare);
        foreach (var sort in Sorts.Values.Where(s => s[0] != ""))
        {
            Func<JsonObject, string> key = o => Values(o, sort[0]).FirstOrDefault() ?? "";
            var desc = sort[1].Equals("DESC", StringComparison.OrdinalIgnoreCase);
            ordered = ordered == null
                ? (desc ? matched.OrderByDescending(key, comparer) : matched.OrderBy(key, comparer))
                : (desc ? ordered.ThenByDescending(key, comparer) : ordered.ThenBy(key, comparer));
        }
        IEnumerable<JsonObject> page = ordered ?? (IEnumerable<JsonObject>)matched;
        if (PageSize > 0) page = page.Skip((Math.Max(CurrentPage ?? 1, 1) - 1) * PageSize.Value).Take(PageSize.Value);

        var criteria = new JsonObject
        {
            ["filter_groups"] = new JsonArray(Groups.Values.Select(g => (JsonNode)new JsonObject
            {
                ["filters"] = new JsonArray(g.Values.Select(f => (JsonNode)new JsonObject { ["field"] = f.field, ["value"] = f.value, ["condition_type"] = f.condition_type }).ToArray())
            }).ToArray())
        };
        if (Sorts.Count > 0) criteria["sort_orders"] = new JsonArray(Sorts.Values.Select(s => (JsonNode)new JsonObject { ["field"] = s[0], ["direction"] = s[1].ToUpperInvariant() }).ToArray());
        if (PageSize != null) criteria["page_size"] = PageSize;
        if (CurrentPage != null) criteria["current_page"] = CurrentPage;
        return new JsonObject
        {
            ["items"] = new JsonArray(page.Select(o => o.DeepClone()).ToArray()),
            ["search_criteria"] = criteria,
            ["total_count"] = matched.Count
        };
    }

    // A field is a top-level member or a custom attribute; category_id means the product's category_ids.
    public static List<string> Values(JsonObject o, string field)
    {
        if (field == "category_id") field = "category_ids";
        var node = o[field];
        if (node == null && o["custom_attributes"] is JsonArray attributes)
            node = attributes.FirstOrDefault(a => a?["attribute_code"]?.ToString() == field)?["value"];
        if (node == null) return new List<string>();
        return node is JsonArray array ? array.Select(x => x?.ToString() ?? "").ToList() : new List<string> { node.ToString() };
    }

    static bool Match(List<string> values, Filter f)
    {
        if (f.condition_type == "notnull") return values.Any(v => v != "");
        if (f.condition_type == "null") return values.All(v => v == "");
        if (values.Count == 0) return false;
        var list = f.value.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        return f.condition_type switch
        {
            "eq" => values.Any(v => Same(v, f.value)),
            "neq" => !values.Any(v => Same(v, f.value)),
            "in" => values.Any(v => list.Any(x => Same(v, x))),
            "nin" => !values.Any(v => list.Any(x => Same(v, x))),
            "like" => values.Any(v => Like(v, f.value)),
            "nlike" => !values.Any(v => Like(v, f.value)),
            "gt" => values.Any(v => Compare(v, f.value) > 0),
            "gteq" or "from" => values.Any(v => Compare(v, f.value) >= 0),
            "lt" => values.Any(v => Compare(v, f.value) < 0),
            "lteq" or "to" => values.Any(v => Compare(v, f.value) <= 0),
            "finset" => values.Any(v => v.Split(',').Contains(f.value)),
            _ => false
        };
    }

    static string Flag(string s) => s.Equals("true", StringComparison.OrdinalIgnoreCase) ? "1" : s.Equals("false", StringComparison.OrdinalIgnoreCase) ? "0" : s;

    static bool Same(string a, string b) => Compare(Flag(a), Flag(b.Trim())) == 0;

    // '%' matches any text and '_' one character; the match ignores case.
    static bool Like(string value, string pattern) =>
        Regex.IsMatch(value, "^" + string.Concat(pattern.Select(ch => ch == '%' ? ".*" : ch == '_' ? "." : Regex.Escape(ch.ToString()))) + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

    // Numbers compare as numbers and dates (2025/01/31, 2025-01-31 10:00:00) as dates, anything else as text.
    static int Compare(string a, string b)
    {
        if (double.TryParse(a, NumberStyles.Float, Inv, out var x) && double.TryParse(b, NumberStyles.Float, Inv, out var y)) return x.CompareTo(y);
        if (DateTime.TryParse(a, Inv, DateTimeStyles.None, out var d) && DateTime.TryParse(b, Inv, DateTimeStyles.None, out var e)) return d.CompareTo(e);
        return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
    }
}
