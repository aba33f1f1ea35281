/*
 * Holds and orders Account objects. AccountComparer orders accounts by Email, and unequal types or
 * nulls compare as equal. AccountCollection is a typed list over CollectionBase with lookup by ID
 * and a static in-place Sort that uses Account.CompareTo rather than AccountComparer.
 */
using System;
using System.Collections;

namespace WebMail
{
	
	public class AccountComparer : IComparer
	{
		public int Compare(Object x, Object y)
		{
			Account FirstAccount = x as Account;
			Account SecondAccount = y as Account;

			// A null or non-Account argument compares as equal, so it is left in place.
			if(FirstAccount == null || SecondAccount == null)
				return 0;

			if(FirstAccount.Email != SecondAccount.Email)
				return FirstAccount.Email.CompareTo(SecondAccount.Email);

			return 0;
		}
	}

	public class AccountCollection : System.Collections.CollectionBase
	{
		public AccountCollection()
		{
		}

		public Account this[int index]
		{
			get
			{
				return (Account)this.List[index];
			}
			set
			{
				this.List[index] = value;
			}
		}
		
		/// <summary>
		/// Linear scan that returns the first account with this ID, or null when none matches.
		/// </summary>
		public Account GetItem(int ID)
		{
			foreach(Account acc in this.List)
			{
				if(acc.ID == ID)
				{
					return acc;
				}
			}

			return null;
		}

		public int Add(Account value)
		{
			return (this.List.Add(value));
		}

		public int IndexOf(Account value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int index, Account value)
		{
			List.Insert(index, value);
		}

		public void Remove(Account value)
		{
			List.Remove(value);
		}

		public bool Contains(Account value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Sorts ascending in n² comparisons, swapping whenever the element at j ranks above the
		/// one at i. For [3,1,2]: i=1 swaps 3 and 1 to give [1,3,2], then i=2 swaps 3 and 2 to give
		/// [1,2,3].
		/// </summary>
		public static void Sort(AccountCollection accounts)
		{
			for(int i = 0; i < accounts.Count; i++)
			{
				for(int j = 0; j < accounts.Count; j++)
				{
					if(accounts[j].CompareTo(accounts[i]) > 0)
					{
						Account tempAcc = accounts[j];
						accounts[j] = accounts[i];
						accounts[i] = tempAcc;
					}
				}
			}
		}
	}
}
