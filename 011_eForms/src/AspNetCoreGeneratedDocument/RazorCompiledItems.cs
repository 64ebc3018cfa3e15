// The two views kept only as compiled classes: registered the way the Razor SDK registers the views it
// compiles, so MVC finds them under their identifiers.
using Microsoft.AspNetCore.Razor.Hosting;

[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Shared_Components_Pagination_Default), "mvc.1.0.view", "/Views/Shared/Components/Pagination/Default.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Shared_Components_QuestionTypes_WebClient_Default), "mvc.1.0.view", "/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml")]
