/*
 * Wraps an Entity Framework query expression so that CompiledQuery compiles it only on the first
 * Invoke and later calls reuse the resulting delegate. The five classes differ only in arity: the
 * number suffix counts the arguments after the ObjectContext, from zero up to four. Each takes the
 * expression in its constructor, and Invoke passes the context and arguments straight to the
 * cached delegate.
 */
namespace Ellemex.Framework.MediaLibrary {
  using System;
  using System.Data.Common;
  using System.Data.Entity.Core.Common.CommandTrees;
  using System.Data.Entity.Core.Objects;
  using System.Linq.Expressions;

  /// <summary>
  /// TArg0 is constrained to ObjectContext because CompiledQuery.Compile needs the context as the
  /// delegate's first parameter.
  /// </summary>
  public class QueryAdapter4<TArg0, TArg1, TArg2, TArg3, TArg4, TResult> where TArg0 : ObjectContext {
    private Expression<Func<TArg0, TArg1, TArg2, TArg3, TArg4, TResult>> expression;
    /// <summary>
    /// Null until the first Invoke; once set it is never replaced, so the expression is not read
    /// again after that.
    /// </summary>
    private Func<TArg0, TArg1, TArg2, TArg3, TArg4, TResult> compiledQuery;

    public QueryAdapter4(Expression<Func<TArg0, TArg1, TArg2, TArg3, TArg4, TResult>> expression) {
      this.expression = expression;
    }

    public TResult Invoke(TArg0 arg0, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4) {
      // The null check makes compilation lazy: building an adapter costs nothing, and the compile
      // cost is paid once, on the first call.
      if (this.compiledQuery == null) {
        this.compiledQuery = CompiledQuery.Compile(this.expression);
      }

      return this.compiledQuery(arg0, arg1, arg2, arg3, arg4);
    }
  }

  public class QueryAdapter3<TArg0, TArg1, TArg2, TArg3, TResult> where TArg0 : ObjectContext {
    private Expression<Func<TArg0, TArg1, TArg2, TArg3, TResult>> expression;
    private Func<TArg0, TArg1, TArg2, TArg3, TResult> compiledQuery;

    public QueryAdapter3(Expression<Func<TArg0, TArg1, TArg2, TArg3, TResult>> expression) {
      this.expression = expression;
    }

    public TResult Invoke(TArg0 arg0, TArg1 arg1, TArg2 arg2, TArg3 arg3) {
      if (this.compiledQuery == null) {
        this.compiledQuery = CompiledQuery.Compile(this.expression);
      }

      return this.compiledQuery(arg0, arg1, arg2, arg3);
    }
  }

  public class QueryAdapter2<TArg0, TArg1, TArg2, TResult> where TArg0 : ObjectContext {
    private Expression<Func<TArg0, TArg1, TArg2, TResult>> expression;
    private Func<TArg0, TArg1, TArg2, TResult> compiledQuery;

    public QueryAdapter2(Expression<Func<TArg0, TArg1, TArg2, TResult>> expression) {
      this.expression = expression;
    }

    public TResult Invoke(TArg0 arg0, TArg1 arg1, TArg2 arg2) {
      if (this.compiledQuery == null) {
        this.compiledQuery = CompiledQuery.Compile(this.expression);
      }

      return this.compiledQuery(arg0, arg1, arg2);
    }
  }

  public class QueryAdapter1<TArg0, TArg1, TResult> where TArg0 : ObjectContext {
    private Expression<Func<TArg0, TArg1, TResult>> expression;
    private Func<TArg0, TArg1, TResult> compiledQuery;

    public QueryAdapter1(Expression<Func<TArg0, TArg1, TResult>> expression) {
      this.expression = expression;
    }

    public TResult Invoke(TArg0 arg0, TArg1 arg1) {
      if (this.compiledQuery == null) {
        this.compiledQuery = CompiledQuery.Compile(this.expression);
      }

      return this.compiledQuery(arg0, arg1);
    }
  }

  public class QueryAdapter0<TArg0, TResult> where TArg0 : ObjectContext {
    private Expression<Func<TArg0, TResult>> expression;
    private Func<TArg0, TResult> compiledQuery;

    public QueryAdapter0(Expression<Func<TArg0, TResult>> expression) {
      this.expression = expression;
    }

    /// <summary>
    /// Same pattern with only the context: the first Invoke compiles, and each later call runs the
    /// cached delegate against whatever context it is given.
    /// </summary>
    public TResult Invoke(TArg0 arg0) {
      if (this.compiledQuery == null) {
        this.compiledQuery = CompiledQuery.Compile(this.expression);
      }

      return this.compiledQuery(arg0);
    }
  }
}
