/*
 * Expects the users Dummy_User100 through Dummy_User499, and a counter that starts at zero and
 * reaches two after two increment commands.
 */
using Endpoint_Support_Tool.ViewModels;
using System.Linq;
using Xunit;

namespace Endpoint_Support_Tool.Tests
{
	public class UsersViewModelTests
	{
		[Fact]
		public void ListsTheDummyUsersAndCounts()
		{
			var viewModel = new UsersViewModel();

			Assert.Equal(Enumerable.Range(100, 400).Select(number => "Dummy_User" + number), viewModel.Users);

			viewModel.CounterIncrementCommand.Execute(null);
			viewModel.CounterIncrementCommand.Execute(null);

			Assert.Equal(2, viewModel.Counter);
		}
	}
}
