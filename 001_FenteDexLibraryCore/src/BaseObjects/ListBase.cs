/*
 * Empty abstract base that marks a type as a row for the paged list sources.
 */
using FenteDex.Library.Interfaces;

namespace FenteDex.Library.BaseObjects;

public abstract class ListBase : IListBase
{}
