// Replacement for Smooth.Slinq's query type (Slinq<T>), handing each step on to System.Linq; written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using Smooth.Algebraics;

namespace Smooth.Slinq {

	// A lazy query over a sequence; nothing is read until Count, ToList or a First* call.
	public struct Slinq<T> {
		private readonly IEnumerable<T> _items;

		internal Slinq(IEnumerable<T> items) {
			_items = items;
		}

		// A default(Slinq<T>) is an empty query.
		private IEnumerable<T> Items {
			get { return _items ?? Enumerable.Empty<T>(); }
		}

		public Slinq<T> Where(Func<T, bool> predicate) {
			return new Slinq<T>(Items.Where(predicate));
		}

		public Slinq<U> Select<U>(Func<T, U> selector) {
			return new Slinq<U>(Items.Select(selector));
		}

		public Slinq<T> OrderBy<K>(Func<T, K> selector) {
			return new Slinq<T>(Items.OrderBy(selector));
		}

		public Slinq<T> OrderByDescending<K>(Func<T, K> selector) {
			return new Slinq<T>(Items.OrderByDescending(selector));
		}

		public Slinq<T> Take(int count) {
			return new Slinq<T>(Items.Take(count));
		}

		// Default equality; null elements are kept like any other value.
		public Slinq<T> Distinct() {
			return new Slinq<T>(Items.Distinct());
		}

		public int Count() {
			return Items.Count();
		}

		public List<T> ToList() {
			return Items.ToList();
		}

		public Option<T> FirstOrNone() {
			foreach (T item in Items) {
				return new Option<T>(item);
			}
			return new Option<T>();
		}

		public T FirstOrDefault() {
			return Items.FirstOrDefault();
		}
	}
}
