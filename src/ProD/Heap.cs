/*
 * A binary max-heap over a list with a placeholder at index 0, so the root sits at index 1, the
 * parent of i is i/2 and its children are 2i and 2i+1. Push appends and sifts up; Pop returns the
 * root, moves the last element into its place and sifts down, both using CompareTo so the largest
 * comes out first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ProD
{
	public class Heap<T> where T : System.IComparable<T>
	{
		private IList<T> _elements;

		/// <summary>
		/// Constructor that initializes the interal container.
		/// </summary>
		public Heap ()
		{
			this._elements = new List<T>();
			// The default(T) placeholder keeps indices 1-based; Clear and the empty check in Pop
			// rely on it never being removed.
			this._elements.Add(default(T));
		}

		/// <summary>
		/// Check if the heap contains the specified element.
		/// </summary>
		/// <param name='element'>
		/// True if it contains it, False if not.
		/// </param>
		public bool Contains(T element)
		{
			// A linear scan over the whole list, slot 0 included.
			return this._elements.Contains(element);
		}

		/// <summary>
		/// Clear all element in the heap except the dummy default element.
		/// </summary>
		public void Clear()
		{
			for (int i = this._elements.Count - 1; i >= 1; i--)
			{
				this._elements.RemoveAt(i);
			}
		}

		/// <summary>
		/// Adds an element onto the end of the heap.
		/// The heap will dynamically sort itself on insert to
		/// ensure the root item is always the most important.
		/// </summary>
		/// <param name='item'>Element type T assuming it has the IComparable interface.</param>
		public void Push(T item)
		{
			this._elements.Add(item);
			int i = this._elements.Count - 1;
			// Sifts up while the new item is at least its parent, so equal items also move above
			// it; e.g. pushing 5, 3, then 8 gives [_,5,3,8], then 8 swaps with 5 to give
			// [_,8,3,5].
			while (i > 1)
			{
				int iParent = (int)Mathf.Floor(i / 2);
				// heap bigger items on top
				if(this._elements[i].CompareTo(this._elements[iParent]) >= 0)
				{
					// swap places
					this.Swap(i, iParent);
					// look at parent element
					i = iParent;
				}
				else
				{
					break;
				}
			}
		}

		/// <summary>
		/// Removes the biggest element from the heap.
		/// The heap will dynamically sort itself on removal to
		/// ensure the root item is always the most important.
		/// </summary>
		/// <exception cref='System.IndexOutOfRangeException'>If you try to remove from an empty heap.</exception>
		public T Pop()
		{
			// check if the heap is empty
			if (this._elements.Count == 1)
			{
				throw new System.IndexOutOfRangeException("there are no more elements in the heap.");
			}

			// root always stays the same
			// the most important is at the top
			T result = this._elements[1];

			// take the last element and put it at the root
			this._elements[1] = this._elements[this._elements.Count - 1];
			// With one element this copies it onto itself then removes it, leaving only the
			// placeholder and skipping the loop.
			this._elements.RemoveAt(this._elements.Count - 1);

			int i = 1;
			while (true)
			{
				int iLeftChild = i * 2;
				int iRightChild = i * 2 + 1;

				// When both children exist the parent swaps with the larger one, ties going to the
				// right child; with only a left child, just that one is compared.
				if (iRightChild < this._elements.Count)
				{
					// if the parent is smaller than the left or right child, they need
					// to be swapped
					if (this._elements[i].CompareTo(this._elements[iLeftChild]) < 0 ||
						this._elements[i].CompareTo(this._elements[iRightChild]) < 0)
					{
						// figure out which child is larger
						int iLargerChild = (this._elements[iLeftChild]
							.CompareTo(this._elements[iRightChild]) > 0)
							? iLeftChild : iRightChild;

						// swap parent with larger child
						this.Swap(i, iLargerChild);
						i = iLargerChild;
					}
					else
					{
						// the largest is the parent, so heap complete
						break;
					}
				}
				else if (iLeftChild < this._elements.Count)
				{
					// only right child is empty, so left child has to be largest
					// check if larger than parent
					if (_elements[i].CompareTo(this._elements[iLeftChild]) < 0)
					{
						this.Swap(i, iLeftChild);
						i = iLeftChild;
					}
					else
					{
						break;
					}
				}
				else
				{
				    break;
				}
			}

			return result;
		}

		/// <summary>
		/// Swap the specified element i1 with i2 in the heap.
		/// </summary>
		/// <param name='i1'>First index to be swapped.</param>
		/// <param name='i2'>Second index to be swapped.</param>
		private void Swap(int i1, int i2)
		{
			T element = this._elements[i1];
			this._elements[i1] = this._elements[i2];
			this._elements[i2] = element;
		}
	}
}
