// Names the source files use, in every namespace, for types that stand under another name or namespace.

// [ApiCategory] and ApiCategory are named without importing System.ComponentModel.
global using ApiCategory = System.ComponentModel.ApiCategory;
global using ApiCategoryAttribute = System.ComponentModel.ApiCategoryAttribute;

// ApplicationBase is the framework's Wisej.Web.Application.
global using ApplicationBase = Wisej.Web.Application;
