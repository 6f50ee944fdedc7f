/*
 * Data holders for accounts: User stores a name, a password length, its first character and a
 * hash, while Guest stores a plain password; both default DisableAt to DateTime.MaxValue.
 */
using PELRIMEX;
using System;

namespace ScreenBlur{
	internal sealed class User{
		public string Name{
			get;set;
		}

		public DateTime DisableAt{
			get;set;
		}=DateTime.MaxValue;
		
		public int PassLen{
			get;set;
		}

		public string FirstChar{
			get;set;
		}

		public byte[] Hash{
			get;set;
		}
	}

	internal sealed class Guest{
		public string Name{
			get;set;
		}=Str.Empty;

		public string Pass{
			get;set;
		}=Str.Empty;

		public DateTime DisableAt{
			get;set;
		}=DateTime.MaxValue;
	}
}
