using Endpoint_Support_Tool.ViewModels;
using Xunit;

namespace Endpoint_Support_Tool.Tests
{
	public class UsersViewModelTests
	{
		[Fact]
		public void ListsTheDummyUsersAndCounts()
		{
			var viewModel = new UsersViewModel();

			Assert.Equal(400, viewModel.Users.Count);
			Assert.Equal("Dummy_User100", viewModel.Users[0]);
			Assert.Equal("Dummy_User499", viewModel.Users[399]);

			viewModel.CounterIncrementCommand.Execute(null);
			viewModel.CounterIncrementCommand.Execute(null);

			Assert.Equal(2, viewModel.Counter);
		}
	}
}
