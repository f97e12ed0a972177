/*
 * Marks model properties that the company form leaves out when it builds fields and saves values.
 */
using System;

namespace Gallebex.Installer.Api
{
    public class FormIgnoreAttribute : Attribute
    {
    }
}
