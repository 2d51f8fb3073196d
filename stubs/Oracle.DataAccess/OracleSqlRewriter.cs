// Stand-in for Oracle's ODP.NET (Oracle.DataAccess): the real assembly cannot be had here, so this
// one hands every call to PostgreSQL (with the orafce extension) through Npgsql.
//
// OracleSqlRewriter: rewrites the few pieces of Oracle-only syntax that the project's own SQL uses and
// PostgreSQL lacks, and nothing more:
//   - bare SYSDATE                 -> localtimestamp(0)  (a bare select item keeps the column name SYSDATE)
//   - seq.NEXTVAL / seq.CURRVAL    -> nextval('seq') / currval('seq')
//   - (+) outer joins in WHERE     -> ANSI joins: the plain FROM items become a CROSS JOIN chain, each
//                                     table marked with (+) becomes "LEFT JOIN t ON <all its (+) conditions>"
//                                     (conditions with a constant, e.g. b.col(+) = 'X', go to the ON clause too);
//                                     every other condition stays in WHERE.
//   - WHERE ... rownum <= n / rownum < n / rownum = 1 (a top-level AND term) -> LIMIT n at the end of that
//                                     query block (note: after its ORDER BY, unlike Oracle).
//   - a subquery in FROM / JOIN (or after a comma) with no alias -> the alias sq1, sq2, ... (Oracle needs
//                                     none; PostgreSQL 15 does).
//   - a number run into a word (502and, 0union) -> a blank between them (Oracle's reader ends a number at its
//                                     first letter; PostgreSQL 15 refuses it as trailing junk). 1e5 stays.
// Text inside string literals, quoted identifiers and comments is never touched; "::" casts are kept.
// A query block whose shape is not understood (top-level OR in WHERE, ANSI joins mixed with (+), a (+)
// on an unknown alias, ...) is left as written, and PostgreSQL reports the error.
//
// It also finds the :name / :1 bind placeholders for OracleCommand (ReplaceBinds).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Oracle.DataAccess.Client
{
    /// <summary>
    /// Converts Oracle SQL text into PostgreSQL SQL before it is run, whereas ODP.NET sends command
    /// text to the Oracle server unchanged. Lex splits the text into tokens whose concatenated text
    /// reproduces the input. Rewrite then runs token passes in a fixed order: number/word
    /// separation, SYSDATE and sequence calls, subquery aliases, and, only when a (+) mark or
    /// rownum is present, per-block rewriting. The per-block step rebuilds each parenthesised range
    /// innermost first, splits it at set operators, and relexes each rewritten SELECT block.
    /// ReplaceBinds reuses the same lexer, so a colon inside a literal, quoted identifier or
    /// comment is never treated as a placeholder.
    /// </summary>
    internal static class OracleSqlRewriter
    {
        internal enum TokKind { Space, Comment, Str, QIdent, Ident, Number, Bind, Op, OuterJoin }

        internal sealed class Tok
        {
            public TokKind Kind;
            public string Text;
            public Tok(TokKind kind, string text) { Kind = kind; Text = text; }
            public bool Is(string keyword) =>
                (Kind == TokKind.Ident || Kind == TokKind.Op) && string.Equals(Text, keyword, StringComparison.OrdinalIgnoreCase);
            public bool Significant => Kind != TokKind.Space && Kind != TokKind.Comment;
            public override string ToString() => Text;
        }

        /// <summary>Rewrites Oracle-only syntax (see the top of this file).</summary>
        public static string Rewrite(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql;
            List<Tok> toks = Lex(sql);
            bool changed = SeparateNumbers(toks);
            changed |= RewriteSysdateAndSequences(toks);
            changed |= AliasSubqueries(toks);
            if (toks.Any(t => t.Kind == TokKind.OuterJoin || (t.Kind == TokKind.Ident && t.Is("rownum"))))
            {
                toks = ProcessRange(toks);
                changed = true;
            }
            return changed ? Text(toks) : sql;
        }

        /// <summary>Replaces each :name / :1 placeholder; map gets the name (without ':') and the 0-based occurrence.</summary>
        public static string ReplaceBinds(string sql, Func<string, int, string> map)
        {
            if (string.IsNullOrEmpty(sql) || sql.IndexOf(':') < 0) return sql;
            List<Tok> toks = Lex(sql);
            int occurrence = 0;
            var sb = new StringBuilder(sql.Length + 16);
            foreach (Tok t in toks)
                sb.Append(t.Kind == TokKind.Bind ? map(t.Text.Substring(1), occurrence++) : t.Text);
            return sb.ToString();
        }

        // ---------------------------------------------------------------- lexer

        static bool IsIdentStart(char c) => char.IsLetter(c) || c == '_';
        static bool IsIdentPart(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '#';

        internal static List<Tok> Lex(string s)
        {
            var list = new List<Tok>();
            int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i];
                int start = i;
                TokKind kind;
                if (char.IsWhiteSpace(c))
                {
                    while (i < n && char.IsWhiteSpace(s[i])) i++;
                    kind = TokKind.Space;
                }
                else if (c == '-' && i + 1 < n && s[i + 1] == '-')
                {
                    while (i < n && s[i] != '\n') i++;
                    kind = TokKind.Comment;
                }
                else if (c == '/' && i + 1 < n && s[i + 1] == '*')
                {
                    int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = e < 0 ? n : e + 2;
                    kind = TokKind.Comment;
                }
                else if (c == '\'')
                {
                    i++;
                    while (i < n)
                    {
                        if (s[i] == '\'')
                        {
                            if (i + 1 < n && s[i + 1] == '\'') { i += 2; continue; }
                            i++;
                            break;
                        }
                        i++;
                    }
                    kind = TokKind.Str;
                }
                else if (c == '"')
                {
                    int e = s.IndexOf('"', i + 1);
                    i = e < 0 ? n : e + 1;
                    kind = TokKind.QIdent;
                }
                else if (IsIdentStart(c))
                {
                    while (i < n && IsIdentPart(s[i])) i++;
                    kind = TokKind.Ident;
                }
                else if (char.IsDigit(c))
                {
                    while (i < n && char.IsDigit(s[i])) i++;
                    if (i + 1 < n && s[i] == '.' && char.IsDigit(s[i + 1]))
                    {
                        i++;
                        while (i < n && char.IsDigit(s[i])) i++;
                    }
                    kind = TokKind.Number;
                }
                else if (c == ':' && i + 1 < n && (IsIdentStart(s[i + 1]) || char.IsDigit(s[i + 1])))
                {
                    i++;
                    while (i < n && IsIdentPart(s[i])) i++;
                    kind = TokKind.Bind;
                }
                else if (c == '(' && IsOuterJoinMark(s, i, out int end))
                {
                    i = end;
                    kind = TokKind.OuterJoin;
                }
                else
                {
                    string two = i + 1 < n ? s.Substring(i, 2) : null;
                    i += (two == "::" || two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "^="
                          || two == "||" || two == ":=" || two == "=>") ? 2 : 1;
                    kind = TokKind.Op;
                }
                list.Add(new Tok(kind, s.Substring(start, i - start)));
            }
            return list;
        }

        static bool IsOuterJoinMark(string s, int i, out int end)
        {
            int j = i + 1;
            while (j < s.Length && char.IsWhiteSpace(s[j])) j++;
            if (j < s.Length && s[j] == '+')
            {
                j++;
                while (j < s.Length && char.IsWhiteSpace(s[j])) j++;
                if (j < s.Length && s[j] == ')') { end = j + 1; return true; }
            }
            end = i;
            return false;
        }

        static string Text(IEnumerable<Tok> toks)
        {
            var sb = new StringBuilder();
            foreach (Tok t in toks)
            {
                sb.Append(t.Text);
                if (t.Kind == TokKind.Comment && t.Text.StartsWith("--", StringComparison.Ordinal)) sb.Append('\n');
            }
            return sb.ToString();
        }

        static string TrimmedText(List<Tok> toks)
        {
            int a = 0, b = toks.Count - 1;
            while (a <= b && toks[a].Kind == TokKind.Space) a++;
            while (b >= a && toks[b].Kind == TokKind.Space) b--;
            return a > b ? "" : Text(toks.GetRange(a, b - a + 1));
        }

        static int NextSig(List<Tok> t, int i) { i++; while (i < t.Count && !t[i].Significant) i++; return i < t.Count ? i : -1; }
        static int PrevSig(List<Tok> t, int i) { i--; while (i >= 0 && !t[i].Significant) i--; return i; }

        // ---------------------------------------------------------------- a number run into a word

        static bool SeparateNumbers(List<Tok> t)
        {
            bool changed = false;
            for (int i = 1; i < t.Count; i++)
            {
                if (t[i].Kind != TokKind.Ident || t[i - 1].Kind != TokKind.Number
                    || (char.ToUpperInvariant(t[i].Text[0]) == 'E' && t[i].Text.Skip(1).All(char.IsDigit))) continue;
                // In Oracle a trailing f, F, d or D on a number makes a BINARY_FLOAT or
                // BINARY_DOUBLE literal, so 2d is the number 2. Here it becomes "2 d", which
                // PostgreSQL reads as the number 2 with the column alias d.
                t.Insert(i++, new Tok(TokKind.Space, " "));
                changed = true;
            }
            return changed;
        }

        // ---------------------------------------------------------------- SYSDATE, NEXTVAL / CURRVAL

        static bool RewriteSysdateAndSequences(List<Tok> t)
        {
            bool changed = false;
            // per paren level: true while between SELECT and its FROM (the select list)
            var inSelectList = new Stack<bool>();
            inSelectList.Push(false);
            for (int i = 0; i < t.Count; i++)
            {
                Tok tok = t[i];
                if (tok.Kind == TokKind.Op && tok.Text == "(") { inSelectList.Push(false); continue; }
                if (tok.Kind == TokKind.Op && tok.Text == ")") { if (inSelectList.Count > 1) inSelectList.Pop(); continue; }
                if (tok.Kind != TokKind.Ident) continue;
                if (tok.Is("select")) { inSelectList.Pop(); inSelectList.Push(true); continue; }
                if (tok.Is("from")) { inSelectList.Pop(); inSelectList.Push(false); continue; }

                int prev = PrevSig(t, i), next = NextSig(t, i);
                bool afterDot = prev >= 0 && t[prev].Text == ".";
                if (tok.Is("sysdate") && !afterDot && !(next >= 0 && t[next].Text == "("))
                {
                    bool bareItem = inSelectList.Peek()
                        && prev >= 0 && (t[prev].Is("select") || t[prev].Is("distinct") || t[prev].Is("all") || t[prev].Text == ",")
                        && (next < 0 || t[next].Text == "," || t[next].Is("from"));
                    // In PostgreSQL, localtimestamp gives the start time of the current
                    // transaction in the session time zone. Oracle's SYSDATE gives the database
                    // server's clock for each statement. So, unlike Oracle, every statement in one
                    // transaction sees the same value here.
                    tok.Text = bareItem ? "localtimestamp(0) AS SYSDATE" : "localtimestamp(0)";
                    changed = true;
                    continue;
                }
                // a.b.NEXTVAL : walk the dotted chain forwards from its first identifier
                if (!afterDot && i + 2 < t.Count && t[i + 1].Text == ".")
                {
                    int j = i;
                    var parts = new List<string> { tok.Text };
                    while (j + 2 < t.Count && t[j + 1].Text == "." && t[j + 2].Kind == TokKind.Ident)
                    {
                        j += 2;
                        parts.Add(t[j].Text);
                    }
                    string last = parts[parts.Count - 1];
                    bool isNext = last.Equals("nextval", StringComparison.OrdinalIgnoreCase);
                    bool isCurr = last.Equals("currval", StringComparison.OrdinalIgnoreCase);
                    if (parts.Count >= 2 && (isNext || isCurr))
                    {
                        string seq = string.Join(".", parts.Take(parts.Count - 1));
                        // Oracle increments a sequence once per row, however many times NEXTVAL
                        // for it appears in the statement, and returns the same value at every
                        // occurrence. Each nextval('seq') written here is evaluated on its own, so
                        // two references in one row give two different numbers.
                        tok.Text = (isNext ? "nextval('" : "currval('") + seq + "')";
                        for (int k = i + 1; k <= j; k++) t[k].Text = "";
                        i = j;
                        changed = true;
                    }
                }
            }
            return changed;
        }

        // ---------------------------------------------------------------- subqueries in FROM without an alias

        static bool AliasSubqueries(List<Tok> t)
        {
            bool changed = false;
            int alias = 0;
            for (int i = 0; i < t.Count; i++)
            {
                if (!(t[i].Kind == TokKind.Op && t[i].Text == "(")) continue;
                int prev = PrevSig(t, i), next = NextSig(t, i);
                if (prev < 0 || next < 0 || !t[next].Is("select")) continue;
                bool comma = t[prev].Text == ",";
                if (!(t[prev].Is("from") || t[prev].Is("join") || comma)) continue;
                int close = MatchParen(t, i);
                if (close < 0) continue;
                int after = NextSig(t, close);
                bool needs = after < 0 || (!comma && (t[after].Text == ")" || t[after].Text == ",")) || t[after].Text == ";"
                    || t[after].Is("where") || t[after].Is("left") || t[after].Is("right") || t[after].Is("inner")
                    || t[after].Is("join") || t[after].Is("full") || t[after].Is("cross") || IsBlockTerminator(t[after]);
                if (!needs) continue;
                t[close].Text = ") sq" + (++alias);
                changed = true;
            }
            return changed;
        }

        // ---------------------------------------------------------------- query blocks: (+) and rownum

        static int MatchParen(List<Tok> t, int open)
        {
            int depth = 0;
            for (int i = open; i < t.Count; i++)
            {
                if (t[i].Kind != TokKind.Op) continue;
                if (t[i].Text == "(") depth++;
                else if (t[i].Text == ")" && --depth == 0) return i;
            }
            return -1;
        }

        static bool IsSetOperator(Tok t) => t.Is("union") || t.Is("intersect") || t.Is("minus") || t.Is("except");

        static bool IsBlockTerminator(Tok t) =>
            t.Is("group") || t.Is("having") || t.Is("order") || t.Is("connect") || t.Is("start") || t.Is("for")
            || t.Is("limit") || t.Is("offset") || t.Is("fetch") || t.Is("window") || IsSetOperator(t);

        /// <summary>Rewrites every query block in the range, innermost (parenthesised) ones first.</summary>
        static List<Tok> ProcessRange(List<Tok> t)
        {
            var r = new List<Tok>(t.Count);
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].Kind == TokKind.Op && t[i].Text == "(")
                {
                    int close = MatchParen(t, i);
                    if (close < 0) { r.AddRange(t.GetRange(i, t.Count - i)); break; }
                    r.Add(t[i]);
                    r.AddRange(ProcessRange(t.GetRange(i + 1, close - i - 1)));
                    r.Add(t[close]);
                    i = close;
                }
                else r.Add(t[i]);
            }

            // split into the parts of UNION / INTERSECT / MINUS at this level
            var parts = new List<List<Tok>>();
            var separators = new List<List<Tok>>();
            var current = new List<Tok>();
            int depth = 0;
            for (int i = 0; i < r.Count; i++)
            {
                Tok tok = r[i];
                if (tok.Kind == TokKind.Op && tok.Text == "(") depth++;
                if (tok.Kind == TokKind.Op && tok.Text == ")") depth--;
                if (depth == 0 && IsSetOperator(tok))
                {
                    var sep = new List<Tok> { tok };
                    int next = NextSig(r, i);
                    if (next >= 0 && r[next].Is("all")) { sep.AddRange(r.GetRange(i + 1, next - i)); i = next; }
                    parts.Add(current);
                    separators.Add(sep);
                    current = new List<Tok>();
                    continue;
                }
                current.Add(tok);
            }
            parts.Add(current);

            var result = new List<Tok>(r.Count + 16);
            for (int p = 0; p < parts.Count; p++)
            {
                result.AddRange(RewriteBlock(parts[p], parts.Count > 1));
                if (p < separators.Count) result.AddRange(separators[p]);
            }
            return result;
        }

        sealed class FromItem
        {
            public List<Tok> Toks;
            public string Key;           // alias, or table name without schema; upper case
            public List<string> OnConditions = new List<string>();
            public HashSet<string> DependsOn = new HashSet<string>();
            public bool IsOuter;
        }

        /// <summary>Rewrites one SELECT block (no set operators at its level); returns it unchanged if not understood.</summary>
        static List<Tok> RewriteBlock(List<Tok> p, bool wrapIfLimited)
        {
            int iSelect = -1, iFrom = -1, iWhere = -1, iEnd = p.Count;
            int depth = 0;
            for (int i = 0; i < p.Count; i++)
            {
                Tok tok = p[i];
                if (tok.Kind == TokKind.Op && tok.Text == "(") { depth++; continue; }
                if (tok.Kind == TokKind.Op && tok.Text == ")") { depth--; continue; }
                if (depth != 0 || tok.Kind != TokKind.Ident) continue;
                if (iSelect < 0) { if (tok.Is("select")) iSelect = i; continue; }
                if (iFrom < 0) { if (tok.Is("from")) iFrom = i; continue; }
                if (iWhere < 0 && tok.Is("where")) { iWhere = i; continue; }
                if (IsBlockTerminator(tok)) { iEnd = i; break; }
            }
            if (iSelect < 0 || iFrom < 0 || iWhere < 0) return p;

            List<List<Tok>> conjuncts = SplitConjuncts(p, iWhere + 1, iEnd);
            if (conjuncts == null) return p;

            // rownum limits
            int limit = -1;
            for (int c = conjuncts.Count - 1; c >= 0; c--)
            {
                int n = RownumLimit(conjuncts[c]);
                if (n < 0) continue;
                limit = limit < 0 ? n : Math.Min(limit, n);
                conjuncts.RemoveAt(c);
            }

            // (+) outer joins
            string fromText = null;
            if (conjuncts.Any(c => c.Any(t => t.Kind == TokKind.OuterJoin)))
            {
                fromText = BuildAnsiFrom(p.GetRange(iFrom + 1, iWhere - iFrom - 1), conjuncts);
                if (fromText == null && limit < 0) return p;
            }
            if (limit < 0 && fromText == null) return p;

            var sb = new StringBuilder();
            if (wrapIfLimited && limit >= 0) sb.Append('(');
            sb.Append(Text(p.GetRange(0, iFrom + 1)));
            sb.Append(' ');
            sb.Append(fromText ?? TrimmedText(p.GetRange(iFrom + 1, iWhere - iFrom - 1)));
            sb.Append(' ');
            if (conjuncts.Count > 0)
            {
                sb.Append("WHERE ");
                sb.Append(string.Join(" AND ", conjuncts.Select(TrimmedText)));
                sb.Append(' ');
            }
            sb.Append(Text(p.GetRange(iEnd, p.Count - iEnd)));
            if (limit >= 0)
            {
                sb.Append(" LIMIT ").Append(limit.ToString(CultureInfo.InvariantCulture));
                if (wrapIfLimited) sb.Append(')');
                sb.Append(' ');
            }
            return Lex(sb.ToString());
        }

        /// <summary>Splits a WHERE clause at its top-level ANDs; null if it has a top-level OR.</summary>
        static List<List<Tok>> SplitConjuncts(List<Tok> p, int from, int to)
        {
            var result = new List<List<Tok>>();
            var current = new List<Tok>();
            int depth = 0, caseDepth = 0;
            bool betweenPending = false;
            for (int i = from; i < to; i++)
            {
                Tok tok = p[i];
                if (tok.Kind == TokKind.Op && tok.Text == "(") depth++;
                else if (tok.Kind == TokKind.Op && tok.Text == ")") depth--;
                else if (depth == 0 && tok.Kind == TokKind.Ident)
                {
                    if (tok.Is("case")) caseDepth++;
                    else if (tok.Is("end") && caseDepth > 0) caseDepth--;
                    else if (caseDepth == 0 && tok.Is("between")) betweenPending = true;
                    else if (caseDepth == 0 && tok.Is("or")) return null;
                    else if (caseDepth == 0 && tok.Is("and"))
                    {
                        if (betweenPending) betweenPending = false;
                        else
                        {
                            result.Add(current);
                            current = new List<Tok>();
                            continue;
                        }
                    }
                }
                current.Add(tok);
            }
            result.Add(current);
            return result.Any(c => c.All(t => !t.Significant)) ? null : result;
        }

        /// <summary>For "rownum &lt;= n", "rownum &lt; n", "rownum = 1" (or mirrored) the LIMIT; otherwise -1.</summary>
        static int RownumLimit(List<Tok> conj)
        {
            var s = conj.Where(t => t.Significant).ToList();
            if (s.Count != 3) return -1;
            Tok num, op;
            string o;
            if (s[0].Is("rownum") && s[2].Kind == TokKind.Number) { op = s[1]; num = s[2]; o = op.Text; }
            else if (s[2].Is("rownum") && s[0].Kind == TokKind.Number)
            {
                op = s[1]; num = s[0];
                o = op.Text == ">" ? "<" : op.Text == ">=" ? "<=" : op.Text;
            }
            else return -1;
            if (!int.TryParse(num.Text, NumberStyles.None, CultureInfo.InvariantCulture, out int n)) return -1;
            if (o == "<=") return n;
            if (o == "<") return Math.Max(0, n - 1);
            if (o == "=" && n == 1) return 1;
            return -1;
        }

        /// <summary>
        /// Builds "a CROSS JOIN b LEFT JOIN c ON ..." from the FROM list and moves the (+) conditions out of
        /// conjuncts into the ON clauses. Returns null (and leaves conjuncts as they were) if not understood.
        /// </summary>
        static string BuildAnsiFrom(List<Tok> fromToks, List<List<Tok>> conjuncts)
        {
            // FROM items, split at top-level commas
            var items = new List<FromItem>();
            var cur = new List<Tok>();
            int depth = 0;
            foreach (Tok tok in fromToks.Concat(new[] { new Tok(TokKind.Op, ",") }))
            {
                if (tok.Kind == TokKind.Op && tok.Text == "(") depth++;
                if (tok.Kind == TokKind.Op && tok.Text == ")") depth--;
                if (depth == 0 && tok.Kind == TokKind.Op && tok.Text == ",")
                {
                    FromItem item = ParseFromItem(cur);
                    if (item == null) return null;
                    items.Add(item);
                    cur = new List<Tok>();
                    continue;
                }
                if (depth == 0 && (tok.Is("join") || tok.Is("on") || tok.Is("using"))) return null;
                cur.Add(tok);
            }
            var byKey = new Dictionary<string, FromItem>();
            foreach (FromItem item in items)
            {
                if (byKey.ContainsKey(item.Key)) return null;
                byKey[item.Key] = item;
            }

            // which conjunct goes to which ON clause
            var remaining = new List<List<Tok>>();
            foreach (List<Tok> conj in conjuncts)
            {
                if (!conj.Any(t => t.Kind == TokKind.OuterJoin)) { remaining.Add(conj); continue; }
                string outer = null;
                for (int k = 0; k < conj.Count; k++)
                {
                    if (conj[k].Kind != TokKind.OuterJoin) continue;
                    HashSet<string> q = QualifiersBefore(conj, k);
                    if (q.Count != 1) return null;
                    string alias = q.First();
                    if (outer != null && outer != alias) return null;
                    outer = alias;
                }
                if (!byKey.TryGetValue(outer, out FromItem target)) return null;
                target.IsOuter = true;
                target.OnConditions.Add(TrimmedText(conj.Where(t => t.Kind != TokKind.OuterJoin).ToList()));
                foreach (string q in Qualifiers(conj, 0, conj.Count))
                    if (q != outer && byKey.ContainsKey(q)) target.DependsOn.Add(q);
            }

            // plain items first (in FROM order), then each outer item once everything its ON clause names is there
            var sb = new StringBuilder();
            var placed = new HashSet<string>();
            foreach (FromItem item in items.Where(x => !x.IsOuter))
            {
                if (placed.Count > 0) sb.Append(" CROSS JOIN ");
                sb.Append(TrimmedText(item.Toks));
                placed.Add(item.Key);
            }
            if (placed.Count == 0) return null;
            var pending = items.Where(x => x.IsOuter).ToList();
            while (pending.Count > 0)
            {
                FromItem next = pending.FirstOrDefault(x => x.DependsOn.All(placed.Contains));
                if (next == null) return null;
                sb.Append(" LEFT JOIN ").Append(TrimmedText(next.Toks));
                sb.Append(" ON ").Append(string.Join(" AND ", next.OnConditions));
                placed.Add(next.Key);
                pending.Remove(next);
            }
            conjuncts.Clear();
            conjuncts.AddRange(remaining);
            return sb.ToString();
        }

        static FromItem ParseFromItem(List<Tok> toks)
        {
            var s = toks.Where(t => t.Significant).ToList();
            if (s.Count == 0) return null;
            string key;
            if (s[0].Text == "(")
            {
                // (subquery) alias
                Tok last = s[s.Count - 1];
                if (last.Kind != TokKind.Ident || last.Text == ")") return null;
                key = last.Text;
            }
            else
            {
                // [schema.]table [[AS] alias]
                int i = 0;
                if (s[i].Kind != TokKind.Ident && s[i].Kind != TokKind.QIdent) return null;
                string name = s[i].Text;
                while (i + 2 < s.Count && s[i + 1].Text == "." && (s[i + 2].Kind == TokKind.Ident || s[i + 2].Kind == TokKind.QIdent))
                {
                    i += 2;
                    name = s[i].Text;
                }
                i++;
                if (i < s.Count && s[i].Is("as")) i++;
                if (i == s.Count) key = name;
                else if (i == s.Count - 1 && (s[i].Kind == TokKind.Ident || s[i].Kind == TokKind.QIdent)) key = s[i].Text;
                else return null;
            }
            return new FromItem { Toks = toks, Key = key.Trim('"').ToUpperInvariant() };
        }

        /// <summary>The table qualifiers of the column (or the expression in parentheses) just before a (+).</summary>
        static HashSet<string> QualifiersBefore(List<Tok> conj, int mark)
        {
            int j = PrevSig(conj, mark);
            if (j < 0) return new HashSet<string>();
            if (conj[j].Text == ")")
            {
                int depth = 0, open = -1;
                for (int k = j; k >= 0; k--)
                {
                    if (conj[k].Text == ")") depth++;
                    else if (conj[k].Text == "(" && --depth == 0) { open = k; break; }
                }
                return open < 0 ? new HashSet<string>() : Qualifiers(conj, open, j);
            }
            if (conj[j].Kind == TokKind.Ident || conj[j].Kind == TokKind.QIdent)
            {
                int dot = PrevSig(conj, j);
                if (dot >= 0 && conj[dot].Text == ".")
                {
                    int q = PrevSig(conj, dot);
                    // schema.table.column: the table is the part just before the column
                    if (q >= 0 && (conj[q].Kind == TokKind.Ident || conj[q].Kind == TokKind.QIdent))
                        return new HashSet<string> { conj[q].Text.Trim('"').ToUpperInvariant() };
                }
            }
            return new HashSet<string>();
        }

        /// <summary>All "x" of "x.y" (not followed by "(", i.e. not package.function) in the range, upper case.</summary>
        static HashSet<string> Qualifiers(List<Tok> t, int from, int to)
        {
            var set = new HashSet<string>();
            for (int i = from; i + 2 < to + 1 && i + 2 < t.Count; i++)
            {
                if ((t[i].Kind == TokKind.Ident || t[i].Kind == TokKind.QIdent) && t[i + 1].Text == "."
                    && (t[i + 2].Kind == TokKind.Ident || t[i + 2].Kind == TokKind.QIdent)
                    && !(i + 3 < t.Count && t[i + 3].Text == "."))
                {
                    int after = NextSig(t, i + 2);
                    if (after >= 0 && t[after].Text == "(") continue;
                    set.Add(t[i].Text.Trim('"').ToUpperInvariant());
                }
            }
            return set;
        }
    }
}
