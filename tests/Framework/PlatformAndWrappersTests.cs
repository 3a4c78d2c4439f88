using System.Drawing;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Wisej.Base;
using Wisej.Core;
using Wisej.Web;
using Xunit;

namespace Wisej.Tests.Framework
{
	public class PlatformAndWrappersTests
	{
		// The platform layer reaches the toolkit's private members (Mono's names where the .NET ones are absent).
		[Fact]
		public void PlatformLayer_ChangesToolkitControlState()
		{
			var parent = new System.Windows.Forms.Control();
			var child = new System.Windows.Forms.Control();

			PlatformLayer.AddToControls(parent.Controls, child);
			PlatformLayer.SetParent(child, parent);
			Assert.Same(child, parent.Controls[0]);
			Assert.Same(parent, child.Parent);

			PlatformLayer.SetTabIndex(child, 7);
			PlatformLayer.SetClientSize(child, new Size(33, 44));
			PlatformLayer.SetVisible(child, false);
			PlatformLayer.SetEnabled(child, false);
			Assert.Equal(7, child.TabIndex);
			Assert.Equal(new Size(33, 44), child.ClientSize);
			Assert.False(child.Visible);
			Assert.False(PlatformLayer.GetEnabled(child));

			PlatformLayer.RemoveFromControls(parent.Controls, child);
			Assert.Empty(parent.Controls);
		}

		// An image list serves its images over http: the index comes from the query string.
		[Fact]
		public void ImageList_TransmitsTheRequestedImage()
		{
			var list = new ImageList();
			Image image = new Bitmap(4, 4);
			list.Images.Add(image);
			var context = new DefaultHttpContext();
			context.Request.QueryString = new QueryString("?i=0");
			context.Response.Body = new MemoryStream();

			((IWisejHandler)list).ProcessRequest(new Wisej.Core.HttpContext(context));

			Assert.Equal("private, max-age=86400", context.Response.Headers["Cache-Control"].ToString());
			var body = ((MemoryStream)context.Response.Body).ToArray();
			Assert.True(body.Length > 8);
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new[] { body[0], body[1], body[2], body[3] });
		}

		// Event parameters are read as dynamic: a scroll step backwards is a decrement on the vertical bar.
		[Fact]
		public void ScrollEventArgs_ReadsTheEventParameters()
		{
			var e = new WisejEventArgs(null, "scroll", WisejSerializer.Parse("{\"Data\":{\"type\":\"step\",\"old\":5,\"scrollY\":3}}"));

			var args = new Wisej.Web.ScrollEventArgs(e);

			Assert.Equal(ScrollEventType.Decrement, args.Type);
			Assert.Equal(ScrollOrientation.VerticalScroll, args.ScrollOrientation);
			Assert.Equal(3, args.NewValue);
			Assert.Equal(5, args.OldValue);
		}

		// A dynamic call of a member that holds a delegate invokes it with the arguments.
		[Fact]
		public void DynamicObject_InvokesTheDelegateItHolds()
		{
			dynamic calc = new DynamicObject();
			calc.add = (System.Func<int, int, int>)((a, b) => a + b);

			Assert.Equal(3, (int)calc.add(1, 2));
		}

		// An empty object, and an empty child, convert to new empty instances of the class.
		[Fact]
		public void DynamicObject_EmptyObjectConvertsToAnEmptyInstance()
		{
			dynamic source = new DynamicObject();
			source.Address = new DynamicObject();

			var contact = (Contact)System.Convert.ChangeType(source, typeof(Contact));

			Assert.NotNull(contact.Address);
			Assert.Null(contact.Address.City);
		}

		public class Contact { public Address Address { get; set; } }
		public class Address { public string City { get; set; } }

		// The list keeps the item flags in the item: a checked item added to the list is counted, a hidden one is not shown.
		[Fact]
		public void ListView_ReadsCheckedAndHiddenItemFlags()
		{
			var listView = new ListView { CheckBoxes = true };
			var first = new ListViewItem("a") { Checked = true };
			var second = new ListViewItem("b");
			listView.Items.Add(first);
			listView.Items.Add(second);

			Assert.Equal(new[] { 0 }, listView.CheckedIndices.Cast<int>());

			second.Visible = false;
			Assert.False(second.Visible);
			Assert.True(first.Checked);
		}

		// A cookie written without an expiry is a session cookie: its header carries no expiry date.
		[Fact]
		public void HttpCookie_WithoutExpiresIsASessionCookie()
		{
			var context = new DefaultHttpContext();

			new Wisej.Core.HttpContext(context).Cookies.Add(new Wisej.Core.HttpCookie("user", "abc"));

			var header = context.Response.Headers["Set-Cookie"].ToString();
			Assert.StartsWith("user=abc", header);
			Assert.DoesNotContain("expires", header.ToLowerInvariant());
		}

		// Clearing the cookies that the browser sent expires them in the reply.
		[Fact]
		public void CookieCollection_ClearExpiresTheBrowserCookies()
		{
			var context = new DefaultHttpContext();
			context.Request.Headers["Cookie"] = "user=abc";
			var cookies = new Wisej.Base.CookieCollection(context.Request.Cookies);

			cookies.Clear();

			var line = Assert.Single(cookies.Render());
			Assert.StartsWith("user=;Expires=Thu, 01 Jan 1970 00:00:00 UTC", line);
		}

		// A value with a semicolon stays one value: it is encoded in the header and the request reads it back.
		[Fact]
		public void Cookie_ValueWithASemicolonAddsNoAttribute()
		{
			var cookies = new Wisej.Base.CookieCollection(null);
			cookies["user"] = "a b;Domain=example.com";

			var line = Assert.Single(cookies.Render());
			Assert.DoesNotContain(";Domain", line);
			var context = new DefaultHttpContext();
			context.Request.Headers["Cookie"] = line.Substring(0, line.IndexOf(';'));
			Assert.Equal("a b;Domain=example.com", new Wisej.Base.CookieCollection(context.Request.Cookies)["user"]);
		}

		// A service made by a factory is made once and kept for its scope, until the request ends for a transient one.
		[Fact]
		public void ServiceContainer_KeepsTheInstanceTheFactoryMade()
		{
			var container = new ServiceContainer();
			var made = 0;
			container.AddService(typeof(MemoryStream), (t, s) => { made++; return new MemoryStream(); }, ServiceScope.Transient);

			var first = container.GetService(typeof(MemoryStream));
			Assert.Same(first, container.GetService(typeof(MemoryStream)));
			Assert.Equal(1, made);

			container.OnEndRequest();
			Assert.Throws<System.ObjectDisposedException>(() => ((MemoryStream)first).ReadByte());
			Assert.NotSame(first, container.GetService(typeof(MemoryStream)));
			Assert.Equal(2, made);
		}
	}
}
