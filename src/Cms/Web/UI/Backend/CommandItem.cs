namespace Telerik.Cms.Web.UI.Backend
{
    using System.Collections.Generic;

    /// <summary>
    /// A backend command: its name, arguments and display text, and the route and query values
    /// that lead to it.
    /// </summary>
    public class CommandItem
    {
        /// <summary>
        /// The route segments of the command.
        /// </summary>
        internal IList<string> commandRoute;

        private string commandName;
        private string title;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandItem"/> class.
        /// </summary>
        /// <param name="parentCommandName">The name of the parent command, if any.</param>
        /// <param name="commandName">The name of the command, which identifies it.</param>
        /// <param name="commandArgs">The arguments of the command.</param>
        /// <param name="title">The display text.</param>
        /// <param name="description">The description.</param>
        /// <param name="imageUrl">The URL of the command's image, if any.</param>
        /// <param name="mode">How the command is carried out.</param>
        public CommandItem(string parentCommandName, string commandName, string commandArgs, string title, string description, string imageUrl, CommandMode mode)
        {
            this.commandName = commandName;
            this.title = title;
        }

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public string CommandName
        {
            get { return this.commandName; }
        }

        /// <summary>
        /// Gets the display text.
        /// </summary>
        public string Title
        {
            get { return this.title; }
        }

        /// <summary>
        /// Gets or sets the query string key of the item parameter.
        /// </summary>
        public string ParameterKey { get; set; }

        /// <summary>
        /// Gets or sets the item parameter.
        /// </summary>
        public string Parameter { get; set; }

        /// <summary>
        /// Gets or sets the query string key of the parent id.
        /// </summary>
        public string ParentIdKey { get; set; }

        /// <summary>
        /// Gets or sets the parent id.
        /// </summary>
        public string ParentId { get; set; }
    }
}
