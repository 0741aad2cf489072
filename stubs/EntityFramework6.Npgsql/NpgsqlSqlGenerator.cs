// Stands in for the SQL generation of the EntityFramework6.Npgsql package (not served): turns Entity Framework 6
// command trees (queries, inserts, updates, deletes, function imports) into PostgreSQL statements.
// Every relational node becomes its own sub-select; a value is either SQL text or a Row of named values.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Globalization;
using System.Linq;

namespace Npgsql
{
    class NpgsqlSqlGenerator
    {
        // A structured value: member name -> SQL text or nested Row, in member order.
        class Row : List<KeyValuePair<string, object>>
        {
            public object this[string name] { get { return this.First(m => m.Key == name).Value; } }
        }

        // A relational result: a whole SELECT (or a table) and where each member of its rows is found.
        class Rel
        {
            public string Sql, Table;
            public object Cols;          // output column name, or Row of them
            public bool Ordered, Limited;
            public string From { get { return Table ?? "(" + Sql + ")"; } }
        }

        readonly NpgsqlCommand command;
        readonly List<KeyValuePair<string, object>> scope = new List<KeyValuePair<string, object>>();
        readonly HashSet<string> aliases = new HashSet<string>();
        bool constantsAsParameters;

        public NpgsqlSqlGenerator(NpgsqlCommand command)
        {
            this.command = command;
        }

        public string Generate(DbCommandTree tree)
        {
            var query = tree as DbQueryCommandTree;
            if (query != null)
                return Relational(query.Query).Sql;
            var function = tree as DbFunctionCommandTree;
            if (function != null)
                return Function(function.EdmFunction);
            constantsAsParameters = true;
            var insert = tree as DbInsertCommandTree;
            if (insert != null)
                return Insert(insert);
            var update = tree as DbUpdateCommandTree;
            if (update != null)
                return Update(update);
            var delete = (DbDeleteCommandTree)tree;
            return "DELETE FROM " + Target(delete.Target) + " WHERE " + Sql(delete.Predicate);
        }

        // A function import runs as a PostgreSQL function, its arguments by position in the order of the SSDL function.
        string Function(EdmFunction function)
        {
            if (function.CommandTextAttribute != null)
                return function.CommandTextAttribute;
            return "SELECT * FROM " + Name(function.Schema, function.StoreFunctionNameAttribute ?? function.Name)
                + "(" + string.Join(", ", function.Parameters.Select(p => "@" + p.Name)) + ")";
        }

        string Insert(DbInsertCommandTree tree)
        {
            var sql = "INSERT INTO " + Target(tree.Target);
            var sets = tree.SetClauses.Cast<DbSetClause>().ToList();
            if (sets.Count == 0)
                sql += " DEFAULT VALUES";
            else
                sql += " (" + string.Join(", ", sets.Select(s => Q(((DbPropertyExpression)s.Property).Property.Name)))
                    + ") VALUES (" + string.Join(", ", sets.Select(s => Sql(s.Value))) + ")";
            return sql + Returning(tree.Returning);
        }

        string Update(DbUpdateCommandTree tree)
        {
            var sql = "UPDATE " + Target(tree.Target) + " SET ";
            var sets = tree.SetClauses.Cast<DbSetClause>().ToList();
            if (sets.Count == 0)
            {
                // Nothing changes, but the row is still touched so that its generated values can be returned.
                var first = Properties(((DbScanExpression)tree.Target.Expression).Target.ElementType)[0].Name;
                sql += Q(first) + " = " + Q(tree.Target.VariableName) + "." + Q(first);
            }
            else
                sql += string.Join(", ", sets.Select(s => Q(((DbPropertyExpression)s.Property).Property.Name) + " = " + Sql(s.Value)));
            return sql + " WHERE " + Sql(tree.Predicate) + Returning(tree.Returning);
        }

        // The table of a modification, aliased by the tree's variable, whose columns the rest of the statement uses.
        string Target(DbExpressionBinding target)
        {
            var set = ((DbScanExpression)target.Expression).Target;
            var row = new Row();
            foreach (var member in Properties(set.ElementType))
                row.Add(new KeyValuePair<string, object>(member.Name, Q(target.VariableName) + "." + Q(member.Name)));
            scope.Add(new KeyValuePair<string, object>(target.VariableName, row));
            return Table(set) + " AS " + Q(target.VariableName);
        }

        string Returning(DbExpression returning)
        {
            if (returning == null)
                return "";
            var list = new List<string>();
            Flatten(Expr(returning), "value", list, new HashSet<string>());
            return " RETURNING " + string.Join(", ", list);
        }

        // ---- relational nodes ----

        Rel Relational(DbExpression e)
        {
            var mark = scope.Count;
            try
            {
                return RelationalNode(e);
            }
            finally
            {
                scope.RemoveRange(mark, scope.Count - mark);
            }
        }

        Rel RelationalNode(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                {
                    var set = ((DbScanExpression)e).Target;
                    var cols = new Row();
                    foreach (var member in Properties(set.ElementType))
                        cols.Add(new KeyValuePair<string, object>(member.Name, member.Name));
                    var table = Table(set);
                    var rel = Select(Qualify(cols, null), "FROM " + table);
                    rel.Table = table;
                    return rel;
                }
                case DbExpressionKind.Filter:
                {
                    var filter = (DbFilterExpression)e;
                    var from = Bind(filter.Input);
                    return Select(Var(filter.Input.VariableName), "FROM " + from + " WHERE " + Sql(filter.Predicate));
                }
                case DbExpressionKind.Project:
                {
                    var project = (DbProjectExpression)e;
                    var from = Bind(project.Input);
                    return Select(Expr(project.Projection), "FROM " + from);
                }
                case DbExpressionKind.Sort:
                {
                    var sort = (DbSortExpression)e;
                    var from = Bind(sort.Input);
                    var rel = Select(Var(sort.Input.VariableName), "FROM " + from + OrderBy(sort.SortOrder));
                    rel.Ordered = true;
                    return rel;
                }
                case DbExpressionKind.Skip:
                {
                    var skip = (DbSkipExpression)e;
                    var from = Bind(skip.Input);
                    var rel = Select(Var(skip.Input.VariableName), "FROM " + from + OrderBy(skip.SortOrder) + " OFFSET " + Sql(skip.Count));
                    rel.Ordered = true;
                    return rel;
                }
                case DbExpressionKind.Limit:
                {
                    var limit = (DbLimitExpression)e;
                    var rel = Relational(limit.Argument);
                    if (!rel.Ordered || rel.Limited)
                        rel = Wrap(rel, "");
                    rel.Sql += limit.WithTies && rel.Ordered ? " FETCH FIRST (" + Sql(limit.Limit) + ") ROWS WITH TIES" : " LIMIT " + Sql(limit.Limit);
                    rel.Table = null;
                    rel.Limited = true;
                    return rel;
                }
                case DbExpressionKind.Distinct:
                    return Wrap(Relational(((DbDistinctExpression)e).Argument), "DISTINCT ");
                case DbExpressionKind.UnionAll:
                case DbExpressionKind.Except:
                case DbExpressionKind.Intersect:
                {
                    var binary = (DbBinaryExpression)e;
                    var left = Relational(binary.Left);
                    var op = e.ExpressionKind == DbExpressionKind.UnionAll ? " UNION ALL " : e.ExpressionKind == DbExpressionKind.Except ? " EXCEPT " : " INTERSECT ";
                    return new Rel { Sql = "(" + left.Sql + ")" + op + "(" + Relational(binary.Right).Sql + ")", Cols = left.Cols };
                }
                case DbExpressionKind.InnerJoin:
                case DbExpressionKind.LeftOuterJoin:
                case DbExpressionKind.FullOuterJoin:
                {
                    var join = (DbJoinExpression)e;
                    var left = Bind(join.Left);
                    var right = Bind(join.Right);
                    var kind = e.ExpressionKind == DbExpressionKind.InnerJoin ? " INNER JOIN " : e.ExpressionKind == DbExpressionKind.LeftOuterJoin ? " LEFT OUTER JOIN " : " FULL OUTER JOIN ";
                    return Select(Vars(join.Left, join.Right), "FROM " + left + kind + right + " ON " + Sql(join.JoinCondition));
                }
                case DbExpressionKind.CrossJoin:
                {
                    var inputs = ((DbCrossJoinExpression)e).Inputs;
                    var from = string.Join(" CROSS JOIN ", inputs.Select(Bind).ToList());
                    return Select(Vars(inputs.ToArray()), "FROM " + from);
                }
                case DbExpressionKind.CrossApply:
                case DbExpressionKind.OuterApply:
                {
                    var apply = (DbApplyExpression)e;
                    var left = Bind(apply.Input);
                    var right = Bind(apply.Apply);
                    var from = left + (e.ExpressionKind == DbExpressionKind.CrossApply ? " CROSS JOIN LATERAL " + right : " LEFT JOIN LATERAL " + right + " ON TRUE");
                    return Select(Vars(apply.Input, apply.Apply), "FROM " + from);
                }
                case DbExpressionKind.GroupBy:
                    return GroupBy((DbGroupByExpression)e);
                case DbExpressionKind.NewInstance:
                {
                    // A collection written out in the query, such as the single row that scalar queries select from.
                    var elements = ((DbNewInstanceExpression)e).Arguments;
                    if (elements.Count == 0)
                        return Select(Null(((CollectionType)e.ResultType.EdmType).TypeUsage), "WHERE FALSE");
                    var rows = elements.Select(a => Select(Expr(a), "")).ToList();
                    return new Rel { Sql = string.Join(" UNION ALL ", rows.Select(r => "(" + r.Sql + ")")), Cols = rows[0].Cols };
                }
                default:
                    throw new NotSupportedException("The Npgsql provider cannot translate a " + e.ExpressionKind + " expression as a set of rows.");
            }
        }

        Rel GroupBy(DbGroupByExpression group)
        {
            var input = Relational(group.Input.Expression);
            var alias = Alias(group.Input.VariableName);
            var row = Qualify(input.Cols, alias);
            scope.Add(new KeyValuePair<string, object>(group.Input.VariableName, row));
            scope.Add(new KeyValuePair<string, object>(group.Input.GroupVariableName, row));
            var keys = group.Keys.Select(Key).ToList();
            var names = ((RowType)((CollectionType)group.ResultType.EdmType).TypeUsage.EdmType).Properties;
            var result = new Row();
            for (var i = 0; i < keys.Count; i++)
                result.Add(new KeyValuePair<string, object>(names[i].Name, keys[i]));
            for (var i = 0; i < group.Aggregates.Count; i++)
                result.Add(new KeyValuePair<string, object>(names[keys.Count + i].Name, Aggregate(group.Aggregates[i])));
            return Select(result, "FROM " + input.From + " AS " + Q(alias) + (keys.Count == 0 ? "" : " GROUP BY " + string.Join(", ", keys)));
        }

        string Aggregate(DbAggregate aggregate)
        {
            var function = aggregate as DbFunctionAggregate;
            if (function == null)
                throw new NotSupportedException("The Npgsql provider cannot translate a group aggregate.");
            var argument = (function.Distinct ? "DISTINCT " : "") + Sql(function.Arguments[0]);
            return Aggregate(function.Function.Name, argument, function.ResultType);
        }

        static string Aggregate(string name, string argument, TypeUsage resultType)
        {
            string sql;
            switch (name)
            {
                case "Count": case "BigCount": sql = "count"; break;
                case "Sum": sql = "sum"; break;
                case "Min": sql = "min"; break;
                case "Max": sql = "max"; break;
                case "Avg": sql = "avg"; break;
                case "StDev": sql = "stddev_samp"; break;
                case "StDevP": sql = "stddev_pop"; break;
                case "Var": sql = "var_samp"; break;
                case "VarP": sql = "var_pop"; break;
                default: throw new NotSupportedException("The Npgsql provider cannot translate the aggregate " + name + ".");
            }
            // PostgreSQL widens count and sum (bigint, numeric); Entity Framework reads the model's type.
            return "CAST(" + sql + "(" + argument + ") AS " + TypeName(resultType) + ")";
        }

        string OrderBy(IList<DbSortClause> keys)
        {
            return keys.Count == 0 ? "" : " ORDER BY " + string.Join(", ", keys.Select(k => Key(k.Expression) + (k.Ascending ? " ASC" : " DESC")
                + (string.IsNullOrEmpty(k.Collation) ? "" : " COLLATE " + Q(k.Collation))));
        }

        // A grouping or sort key; a bare constant there would be read as a column position.
        string Key(DbExpression key)
        {
            return key.ExpressionKind == DbExpressionKind.Constant ? "CAST(" + Sql(key) + " AS " + TypeName(key.ResultType) + ")" : Sql(key);
        }

        // Puts a relation into FROM under the binding's variable, so that the expressions after it can name it.
        string Bind(DbExpressionBinding binding)
        {
            var rel = Relational(binding.Expression);
            var alias = Alias(binding.VariableName);
            scope.Add(new KeyValuePair<string, object>(binding.VariableName, Qualify(rel.Cols, alias)));
            return rel.From + " AS " + Q(alias);
        }

        Rel Wrap(Rel rel, string distinct)
        {
            var alias = Alias("t");
            var result = Select(Qualify(rel.Cols, alias), "FROM " + rel.From + " AS " + Q(alias));
            result.Sql = "SELECT " + distinct + result.Sql.Substring(7);
            return result;
        }

        // SELECT of a value, flattened into uniquely named columns.
        static Rel Select(object value, string tail)
        {
            var list = new List<string>();
            var cols = Flatten(value, "value", list, new HashSet<string>());
            return new Rel { Sql = "SELECT " + string.Join(", ", list) + (tail.Length == 0 ? "" : " " + tail), Cols = cols };
        }

        static object Flatten(object value, string name, List<string> list, HashSet<string> used)
        {
            var row = value as Row;
            if (row == null)
            {
                var column = name.Length > 50 ? name.Substring(0, 50) : name;
                for (var i = 1; !used.Add(column); i++)
                    column = (name.Length > 50 ? name.Substring(0, 50) : name) + "_" + i;
                list.Add(value + " AS " + Q(column));
                return column;
            }
            var cols = new Row();
            foreach (var member in row)
                cols.Add(new KeyValuePair<string, object>(member.Key, Flatten(member.Value, member.Key, list, used)));
            return cols;
        }

        static object Qualify(object cols, string alias)
        {
            var row = cols as Row;
            if (row == null)
                return alias == null ? Q((string)cols) : Q(alias) + "." + Q((string)cols);
            var result = new Row();
            foreach (var member in row)
                result.Add(new KeyValuePair<string, object>(member.Key, Qualify(member.Value, alias)));
            return result;
        }

        object Var(string name)
        {
            for (var i = scope.Count - 1; i >= 0; i--)
                if (scope[i].Key == name)
                    return scope[i].Value;
            throw new InvalidOperationException("The variable " + name + " is not in scope.");
        }

        Row Vars(params DbExpressionBinding[] bindings)
        {
            var row = new Row();
            foreach (var binding in bindings)
                row.Add(new KeyValuePair<string, object>(binding.VariableName, Var(binding.VariableName)));
            return row;
        }

        string Alias(string name)
        {
            var alias = name.Length > 50 ? name.Substring(0, 50) : name;
            for (var i = 1; !aliases.Add(alias); i++)
                alias = name + "_" + i;
            return alias;
        }

        static string Table(EntitySetBase set)
        {
            if (set.DefiningQuery != null)
                return "(" + set.DefiningQuery + ")";
            return Name(set.Schema, set.Table ?? set.Name);
        }

        // SQL Server's default schema dbo is PostgreSQL's public.
        static string Name(string schema, string name)
        {
            return Q(string.IsNullOrEmpty(schema) || schema == "dbo" ? "public" : schema) + "." + Q(name);
        }

        static List<EdmMember> Properties(EdmType type)
        {
            return ((StructuralType)type).Members.Where(m => m is EdmProperty).ToList();
        }

        static string Q(string identifier)
        {
            return "\"" + identifier.Replace("\"", "\"\"") + "\"";
        }

        // ---- values ----

        string Sql(DbExpression e)
        {
            var value = Expr(e);
            if (value is Row)
                throw new NotSupportedException("The Npgsql provider cannot use a " + e.ResultType.EdmType.Name + " value here.");
            return (string)value;
        }

        object Expr(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Constant:
                    return Constant((DbConstantExpression)e);
                case DbExpressionKind.Null:
                    return Null(e.ResultType);
                case DbExpressionKind.ParameterReference:
                    return "@" + ((DbParameterReferenceExpression)e).ParameterName;
                case DbExpressionKind.VariableReference:
                    return Var(((DbVariableReferenceExpression)e).VariableName);
                case DbExpressionKind.Property:
                {
                    var property = (DbPropertyExpression)e;
                    return ((Row)Expr(property.Instance))[property.Property.Name];
                }
                case DbExpressionKind.NewInstance:
                {
                    var members = Properties(e.ResultType.EdmType);
                    var arguments = ((DbNewInstanceExpression)e).Arguments;
                    var row = new Row();
                    for (var i = 0; i < arguments.Count; i++)
                        row.Add(new KeyValuePair<string, object>(members[i].Name, Expr(arguments[i])));
                    return row;
                }
                case DbExpressionKind.Equals: return Binary(e, " = ");
                case DbExpressionKind.NotEquals: return Binary(e, " <> ");
                case DbExpressionKind.LessThan: return Binary(e, " < ");
                case DbExpressionKind.LessThanOrEquals: return Binary(e, " <= ");
                case DbExpressionKind.GreaterThan: return Binary(e, " > ");
                case DbExpressionKind.GreaterThanOrEquals: return Binary(e, " >= ");
                case DbExpressionKind.And: return Binary(e, " AND ");
                case DbExpressionKind.Or: return Binary(e, " OR ");
                case DbExpressionKind.Plus: return Binary(e, " + ");
                case DbExpressionKind.Minus: return Binary(e, " - ");
                case DbExpressionKind.Multiply: return Binary(e, " * ");
                case DbExpressionKind.Divide: return Binary(e, " / ");
                case DbExpressionKind.Modulo: return Binary(e, " % ");
                case DbExpressionKind.UnaryMinus:
                    return "(-" + Sql(((DbArithmeticExpression)e).Arguments[0]) + ")";
                case DbExpressionKind.Not:
                    return "(NOT " + Sql(((DbNotExpression)e).Argument) + ")";
                case DbExpressionKind.IsNull:
                {
                    var argument = Expr(((DbIsNullExpression)e).Argument);
                    return "(" + string.Join(" AND ", Leaves(argument).Select(l => l + " IS NULL")) + ")";
                }
                case DbExpressionKind.Like:
                {
                    var like = (DbLikeExpression)e;
                    return "(" + Sql(like.Argument) + " LIKE " + Sql(like.Pattern) + " ESCAPE "
                        + (like.Escape.ExpressionKind == DbExpressionKind.Null ? "''" : Sql(like.Escape)) + ")";
                }
                case DbExpressionKind.In:
                {
                    var @in = (DbInExpression)e;
                    return @in.List.Count == 0 ? "FALSE" : "(" + Sql(@in.Item) + " IN (" + string.Join(", ", @in.List.Select(Sql)) + "))";
                }
                case DbExpressionKind.Case:
                {
                    var @case = (DbCaseExpression)e;
                    return Case(@case.When.Select(Sql).ToList(), @case.Then.Select(Expr).ToList(), Expr(@case.Else));
                }
                case DbExpressionKind.Cast:
                    return "CAST(" + Sql(((DbCastExpression)e).Argument) + " AS " + TypeName(e.ResultType) + ")";
                case DbExpressionKind.Function:
                    return Function((DbFunctionExpression)e);
                case DbExpressionKind.Any:
                case DbExpressionKind.All:
                {
                    var quantifier = (DbQuantifierExpression)e;
                    var mark = scope.Count;
                    var from = Bind(quantifier.Input);
                    var predicate = Sql(quantifier.Predicate);
                    scope.RemoveRange(mark, scope.Count - mark);
                    return e.ExpressionKind == DbExpressionKind.Any
                        ? "(EXISTS (SELECT 1 FROM " + from + " WHERE " + predicate + "))"
                        : "(NOT EXISTS (SELECT 1 FROM " + from + " WHERE NOT COALESCE(" + predicate + ", FALSE)))";
                }
                case DbExpressionKind.IsEmpty:
                    return "(NOT EXISTS (" + Relational(((DbIsEmptyExpression)e).Argument).Sql + "))";
                case DbExpressionKind.Element:
                {
                    // One row of a sub-select, each column fetched by a scalar sub-select of its own.
                    var rel = Relational(((DbElementExpression)e).Argument);
                    var alias = Alias("Element");
                    return Map(Qualify(rel.Cols, alias), c => "(SELECT " + c + " FROM " + rel.From + " AS " + Q(alias) + " LIMIT 1)");
                }
                default:
                    throw new NotSupportedException("The Npgsql provider cannot translate a " + e.ExpressionKind + " expression.");
            }
        }

        string Binary(DbExpression e, string op)
        {
            var arithmetic = e as DbArithmeticExpression;
            if (arithmetic != null)
                return "(" + Sql(arithmetic.Arguments[0]) + op + Sql(arithmetic.Arguments[1]) + ")";
            var binary = (DbBinaryExpression)e;
            return "(" + Sql(binary.Left) + op + Sql(binary.Right) + ")";
        }

        static object Case(List<string> whens, List<object> thens, object otherwise)
        {
            var row = otherwise as Row;
            if (row == null)
            {
                var sql = "CASE";
                for (var i = 0; i < whens.Count; i++)
                    sql += " WHEN " + whens[i] + " THEN " + thens[i];
                return sql + " ELSE " + otherwise + " END";
            }
            var result = new Row();
            foreach (var member in row)
                result.Add(new KeyValuePair<string, object>(member.Key, Case(whens, thens.Select(t => ((Row)t)[member.Key]).ToList(), member.Value)));
            return result;
        }

        static IEnumerable<string> Leaves(object value)
        {
            var row = value as Row;
            return row == null ? new[] { (string)value } : row.SelectMany(m => Leaves(m.Value));
        }

        static object Map(object value, Func<string, string> map)
        {
            var row = value as Row;
            if (row == null)
                return map((string)value);
            var result = new Row();
            foreach (var member in row)
                result.Add(new KeyValuePair<string, object>(member.Key, Map(member.Value, map)));
            return result;
        }

        static object Null(TypeUsage type)
        {
            var structural = type.EdmType as StructuralType;
            if (structural == null)
                return "CAST(NULL AS " + TypeName(type) + ")";
            var row = new Row();
            foreach (var member in Properties(structural))
                row.Add(new KeyValuePair<string, object>(member.Name, Null(member.TypeUsage)));
            return row;
        }

        // The PostgreSQL type of a conceptual or store type, without facets (casts must not cut values).
        static string TypeName(TypeUsage type)
        {
            var primitive = (PrimitiveType)type.EdmType;
            return primitive.NamespaceName == "Edm" ? NpgsqlProviderManifest.StoreTypeName(primitive.PrimitiveTypeKind) : primitive.Name;
        }

        string Constant(DbConstantExpression constant)
        {
            if (constantsAsParameters)
            {
                // Modification values travel as parameters.
                var name = "p" + command.Parameters.Count;
                command.Parameters.Add(new NpgsqlParameter(name, NpgsqlServices.DbType(constant.ResultType)) { Value = constant.Value });
                return "@" + name;
            }
            var value = constant.Value;
            var type = TypeName(constant.ResultType);
            var inv = CultureInfo.InvariantCulture;
            if (value is string)
                return "'" + ((string)value).Replace("'", "''") + "'";
            if (value is bool)
                return (bool)value ? "TRUE" : "FALSE";
            if (value is int)
                return "(" + ((int)value).ToString(inv) + ")";
            if (value is DateTime)
                return "TIMESTAMP '" + ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.ffffff", inv) + "'";
            if (value is DateTimeOffset)
                return "TIMESTAMPTZ '" + ((DateTimeOffset)value).ToString("yyyy-MM-dd HH:mm:ss.ffffffzzz", inv) + "'";
            if (value is TimeSpan)
                return "TIME '" + ((TimeSpan)value).ToString(@"hh\:mm\:ss\.ffffff", inv) + "'";
            if (value is byte[])
                return "CAST('\\x" + BitConverter.ToString((byte[])value).Replace("-", "") + "' AS bytea)";
            if (value is double)
                return "CAST('" + ((double)value).ToString("R", inv) + "' AS " + type + ")";
            if (value is float)
                return "CAST('" + ((float)value).ToString("R", inv) + "' AS " + type + ")";
            // Guid, decimal and the other integers: their text form cast to the column type.
            return "CAST('" + Convert.ToString(value, inv) + "' AS " + type + ")";
        }

        // ---- functions ----

        object Function(DbFunctionExpression e)
        {
            var function = e.Function;
            var a = e.Arguments.Select(x => x.ResultType.EdmType is CollectionType ? null : Sql(x)).ToList();
            if (function.NamespaceName != "Edm")
                return (function.BuiltInAttribute ? function.Name : Name(function.Schema, function.StoreFunctionNameAttribute ?? function.Name))
                    + (function.NiladicFunctionAttribute ? "" : "(" + string.Join(", ", a) + ")");
            var result = TypeName(e.ResultType);
            switch (function.Name)
            {
                case "Concat": return "(" + a[0] + " || " + a[1] + ")";
                case "Contains": return "(strpos(" + a[0] + ", " + a[1] + ") > 0)";
                case "StartsWith": return "(strpos(" + a[0] + ", " + a[1] + ") = 1)";
                case "EndsWith": return "(right(" + a[0] + ", char_length(" + a[1] + ")) = " + a[1] + ")";
                case "IndexOf": return "strpos(" + a[1] + ", " + a[0] + ")";
                case "Length": return "char_length(" + a[0] + ")";
                case "Substring": return "substr(" + a[0] + ", " + a[1] + ", " + a[2] + ")";
                case "Left": return "left(" + a[0] + ", " + a[1] + ")";
                case "Right": return "right(" + a[0] + ", " + a[1] + ")";
                case "Reverse": return "reverse(" + a[0] + ")";
                case "ToUpper": return "upper(" + a[0] + ")";
                case "ToLower": return "lower(" + a[0] + ")";
                case "Trim": return "btrim(" + a[0] + ")";
                case "LTrim": return "ltrim(" + a[0] + ")";
                case "RTrim": return "rtrim(" + a[0] + ")";
                case "Replace": return "replace(" + a[0] + ", " + a[1] + ", " + a[2] + ")";
                case "Year": case "Month": case "Day": case "Hour": case "Minute": case "DayOfYear":
                    return "CAST(date_part('" + (function.Name == "DayOfYear" ? "doy" : function.Name.ToLowerInvariant()) + "', " + a[0] + ") AS int4)";
                case "Second": return "CAST(floor(date_part('second', " + a[0] + ")) AS int4)";
                case "Millisecond": return "(CAST(floor(date_part('milliseconds', " + a[0] + ")) AS int4) % 1000)";
                case "CurrentDateTime": return "LOCALTIMESTAMP";
                case "CurrentUtcDateTime": return "CAST(now() AT TIME ZONE 'UTC' AS timestamp)";
                case "CurrentDateTimeOffset": return "now()";
                case "AddYears": return "(" + a[0] + " + " + a[1] + " * INTERVAL '1 year')";
                case "AddMonths": return "(" + a[0] + " + " + a[1] + " * INTERVAL '1 month')";
                case "AddDays": return "(" + a[0] + " + " + a[1] + " * INTERVAL '1 day')";
                case "AddHours": return "(" + a[0] + " + " + a[1] + " * INTERVAL '1 hour')";
                case "AddMinutes": return "(" + a[0] + " + " + a[1] + " * INTERVAL '1 minute')";
                case "AddSeconds": return "(" + a[0] + " + " + a[1] + " * INTERVAL '1 second')";
                case "AddMilliseconds": return "(" + a[0] + " + " + a[1] + " * INTERVAL '1 millisecond')";
                case "DiffYears": return "CAST(date_part('year', " + a[1] + ") - date_part('year', " + a[0] + ") AS int4)";
                case "DiffMonths":
                    return "CAST((date_part('year', " + a[1] + ") - date_part('year', " + a[0] + ")) * 12 + date_part('month', " + a[1] + ") - date_part('month', " + a[0] + ") AS int4)";
                case "DiffDays": return "(CAST(" + a[1] + " AS date) - CAST(" + a[0] + " AS date))";
                case "DiffHours": return Diff("hour", 3600, a);
                case "DiffMinutes": return Diff("minute", 60, a);
                case "DiffSeconds": return Diff("second", 1, a);
                case "TruncateTime": return "date_trunc('day', " + a[0] + ")";
                case "CreateDateTime": return "make_timestamp(" + string.Join(", ", a) + ")";
                case "Abs": return "abs(" + a[0] + ")";
                case "Round":
                    return a.Count == 1 ? "round(" + a[0] + ")" : "CAST(round(CAST(" + a[0] + " AS numeric), " + a[1] + ") AS " + result + ")";
                case "Floor": return "floor(" + a[0] + ")";
                case "Ceiling": return "ceil(" + a[0] + ")";
                case "Truncate": return a.Count == 1 ? "trunc(" + a[0] + ")" : "CAST(trunc(CAST(" + a[0] + " AS numeric), " + a[1] + ") AS " + result + ")";
                case "Power": return "power(" + a[0] + ", " + a[1] + ")";
                case "BitwiseAnd": return "(" + a[0] + " & " + a[1] + ")";
                case "BitwiseOr": return "(" + a[0] + " | " + a[1] + ")";
                case "BitwiseXor": return "(" + a[0] + " # " + a[1] + ")";
                case "BitwiseNot": return "(~" + a[0] + ")";
                case "NewGuid": return "gen_random_uuid()";
            }
            if (function.AggregateAttribute && a[0] == null)
            {
                // An aggregate over a collection: computed by a sub-select over it.
                var rel = Relational(e.Arguments[0]);
                var alias = Alias("Aggregate");
                var column = Leaves(Qualify(rel.Cols, alias)).Single();
                return "(SELECT " + Aggregate(function.Name, column, e.ResultType) + " FROM " + rel.From + " AS " + Q(alias) + ")";
            }
            throw new NotSupportedException("The Npgsql provider cannot translate the function Edm." + function.Name + ".");
        }

        static string Diff(string unit, int seconds, List<string> a)
        {
            return "CAST((date_part('epoch', date_trunc('" + unit + "', " + a[1] + ")) - date_part('epoch', date_trunc('" + unit + "', " + a[0] + "))) / "
                + seconds + " AS int4)";
        }
    }
}
