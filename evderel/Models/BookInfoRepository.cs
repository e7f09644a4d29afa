/*
 * Builds a fixed, in-memory list of ten book titles for display. The constructor calls
 * GenerateBookInfo, which creates a new ObservableCollection and fills it in a set order.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace evderel.Models
{
    public class BookInfoRepository
    {
        private ObservableCollection<BookInfo> bookInfo;

        /// <summary>
        /// The class does not implement INotifyPropertyChanged, so assigning a new collection here
        /// does not notify bound views.
        /// </summary>
        public ObservableCollection<BookInfo> BookInfo
        {
            get { return bookInfo;}
            set { bookInfo = value;}
        }

        public BookInfoRepository()
        {
            GenerateBookInfo();
        }

        /// <summary>
        /// Replaces any existing collection instead of clearing it, so views still bound to the old
        /// instance do not see the new titles.
        /// </summary>
        internal void GenerateBookInfo()
        {
            bookInfo = new ObservableCollection<BookInfo>();
            bookInfo.Add(new BookInfo() { BookName = "Object-Oriented Programming in C#" });
            bookInfo.Add(new BookInfo() { BookName = "C# Code Contracts" });
            bookInfo.Add(new BookInfo() { BookName = "Machine Learning Using C#" });
            bookInfo.Add(new BookInfo() { BookName = "Neural Networks Using C#" });
            bookInfo.Add(new BookInfo() { BookName = "Visual Studio Code" });
            bookInfo.Add(new BookInfo() { BookName = "Android Programming" });
            bookInfo.Add(new BookInfo() { BookName = "iOS Succinctly" });
            bookInfo.Add(new BookInfo() { BookName = "Visual Studio 2015" });
            bookInfo.Add(new BookInfo() { BookName = "Xamarin.Forms" });
            bookInfo.Add(new BookInfo() { BookName = "Windows Store Apps" });
        }

    }

    public class BookInfo
    {
        public string BookName;
    }
}
