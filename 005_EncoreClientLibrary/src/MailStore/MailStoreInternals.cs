using System.Runtime.CompilerServices;

// The mail store's repository and servers are internal; the library's tests reach them.
[assembly: InternalsVisibleTo("EncoreClientLibrary.Tests")]
