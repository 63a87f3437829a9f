/*
 * Backs the audiobook tab by keeping an ordered ObservableList of tracks and a feed title, with
 * commands that add files or whole folders, remove tracks and reorder them. The remove and move
 * commands receive the selected items as their parameter and turn them into tracks through
 * ConvertParameterToTracks. Each move command's CanExecute twin checks whether the selection still
 * has room to move in that direction. ServeAudiobook starts a Server, registers a Feed at "/" and
 * each track under its UniqueName, hands a ServerViewModel to the shared open-dialog command, and
 * stops the server when that dialog closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;

using Microsoft.Win32;

using Feeder.Commands;
using Feeder.Models;
using Feeder.Models.Server;

namespace Feeder.ViewModels
{
  class FeedViewModel : ViewModelBase
  {
    public override string Title { get { return "AUDIOBOOK"; } }

    public ICommand AddTracksCommand { get; private set; }
    public ICommand AddDirectoryCommmand { get; private set; }
    public ICommand RemoveTracksCommand { get; private set; }
    public ICommand MoveTracksDownCommand { get; private set; }
    public ICommand MoveTracksToBottomCommand { get; private set; }
    public ICommand MoveTracksUpCommand { get; private set; }
    public ICommand MoveTracksToTopCommand { get; private set; }
    public ICommand ServeAudiobookCommand { get; private set; }

    string feedTitle;
    public string FeedTitle
    {
      get
      {
        return feedTitle;
      }

      set
      {
        if (feedTitle != value)
        {
          feedTitle = value;
          OnPropertyChanged("FeedTitle");
        }
      }
    }

    public ObservableList<Track> Tracks { get; private set; }

    public FeedViewModel()
    {
      Tracks = new ObservableList<Track>();
      InitializeCommands();
    }

    void InitializeCommands()
    {
      AddTracksCommand = new DelegateCommand(AddTracks);
      AddDirectoryCommmand = new DelegateCommand(AddDirectory);
      MoveTracksDownCommand = new DelegateCommand(MoveTracksDown, CanMoveTracksDown);
      MoveTracksToBottomCommand = new DelegateCommand(MoveTracksToBottom, CanMoveTracksDown);
      MoveTracksUpCommand = new DelegateCommand(MoveTracksUp, CanMoveTracksUp);
      MoveTracksToTopCommand = new DelegateCommand(MoveTracksToTop, CanMoveTracksUp);
      RemoveTracksCommand = new DelegateCommand(RemoveTracks, CanRemoveTracks);
      ServeAudiobookCommand = new DelegateCommand(ServeAudiobook, CanServeAudiobook);
    }

    void AddTracks()
    {
      var dialog = new Microsoft.Win32.OpenFileDialog();
      dialog.Multiselect = true;
      // The dialog result is not checked; the loop runs over whatever file names the dialog
      // reports.
      dialog.ShowDialog();

      foreach (var path in dialog.FileNames)
      {
        var track = new Track(path);

        Tracks.Add(track);

        // This method only fills an empty title, taking it from the first added track that has an
        // album.
        if (string.IsNullOrEmpty(FeedTitle) && !string.IsNullOrEmpty(track.Album))
        {
          FeedTitle = track.Album;
        }
      }
    }

    void AddDirectory()
    {
      var dialog = new FolderBrowserDialog();

      if (dialog.ShowDialog() == DialogResult.OK)
      {
        AddDirectory(dialog.SelectedPath);
      }
    }

    void AddDirectory(string path)
    {
      if (!Directory.Exists(path))
      {
        return;
      }

      // Ordering by length first makes numbered names sort numerically when their prefixes match:
      // track9.mp3 comes before track10.mp3, whereas plain string order would put track10 first.
      // Every file is added regardless of extension.
      foreach (var file in
        Directory.GetFiles(path).OrderBy(d => d.Length).ThenBy(d => d))
      {
        Tracks.Add(new Track(System.IO.Path.Combine(path, file)));
      }

      // Subfolders are handled after the folder's own files, recursively, so tracks are added in a
      // depth-first walk.
      foreach (var directory in
        Directory.GetDirectories(path).OrderBy(d => d.Length).ThenBy(d => d))
      {
        AddDirectory(System.IO.Path.Combine(path, directory));
      }
    }

    bool CanRemoveTracks(object parameter)
    {
      // Null means no selection was passed; returning false disables the command instead of
      // letting ConvertParameterToTracks throw.
      if (parameter == null)
      {
        return false;
      }

      var tracks = ConvertParameterToTracks(parameter);
      return tracks.Any();
    }

    void RemoveTracks(object parameter)
    {
      var tracks = ConvertParameterToTracks(parameter);

      // The selection is copied first so it is fully enumerated before any removal changes Tracks.
      var tracksToRemove = new List<Track>();
      foreach (var track in tracks)
      {
        tracksToRemove.Add(track);
      }

      foreach (var track in tracksToRemove)
      {
        Tracks.Remove(track);
      }
    }

    bool CanMoveTracksDown(object parameter)
    {
      if (parameter == null)
      {
        return false;
      }

      var tracks = ConvertParameterToTracks(parameter);

      if (!tracks.Any())
      {
        return false;
      }

      // Movable down unless the selection already fills the bottom: with 5 tracks and 2 selected
      // at indexes 3 and 4, the minimum 3 equals 5 - 2 and the command is disabled; at 1 and 4 it
      // is enabled.
      var minimumDestinationIndex = tracks.Min(t => Tracks.IndexOf(t));
      return minimumDestinationIndex != Tracks.Count - tracks.Count();
    }

    void MoveTracksDown(object parameter)
    {
      var tracks = ConvertParameterToTracks(parameter);

      // Scanning upward from the second-to-last track, each selected track with an unselected one
      // below swaps with it: [A,B,c] with A and B selected becomes [A,c,B] then [c,A,B]. A track
      // just moved to i + 1 is not visited again, so adjacent selected tracks move together and
      // keep their order.
      for (int i = Tracks.Count - 2; i >= 0; i--)
      {
        if (tracks.Contains(Tracks[i]) && !tracks.Contains(Tracks[i + 1]))
        {
          Tracks.Move(i, i + 1);
        }
      }
    }

    void MoveTracksToBottom(object parameter)
    {
      var tracks = ConvertParameterToTracks(parameter);

      // destination is the next free slot from the end; for [A,b,C,d] with A and C selected the
      // moves give [A,b,d,C] then [b,d,A,C], keeping the selected tracks' order.
      int destination = Tracks.Count - 1;

      for (int i = Tracks.Count - 1; i >= 0; i--)
      {
        if (tracks.Contains(Tracks[i]))
        {
          Tracks.Move(i, destination--);
        }
      }
    }

    bool CanMoveTracksUp(object parameter)
    {
      if (parameter == null)
      {
        return false;
      }

      var tracks = ConvertParameterToTracks(parameter);

      if (!tracks.Any())
      {
        return false;
      }

      var maximumDestinationIndex = tracks.Max(t => Tracks.IndexOf(t));
      // Disabled when the selection already occupies the top, for example two selected tracks
      // whose highest index is 1.
      return maximumDestinationIndex != tracks.Count() - 1;
    }

    void MoveTracksUp(object parameter)
    {
      var tracks = ConvertParameterToTracks(parameter);

      // Mirrors MoveTracksDown from the top: each selected track with an unselected one above
      // steps up one place.
      for (int i = 1; i < Tracks.Count; i++)
      {
        if (tracks.Contains(Tracks[i]) && !tracks.Contains(Tracks[i - 1]))
        {
          Tracks.Move(i, i - 1);
        }
      }
    }

    void MoveTracksToTop(object parameter)
    {
      var tracks = ConvertParameterToTracks(parameter);

      // Each selected track found top-down goes to the next top slot; [a,B,c,D] with B and D
      // selected becomes [B,a,c,D] then [B,D,a,c].
      int destination = 0;

      for (int i = 0; i < Tracks.Count; i++)
      {
        if (tracks.Contains(Tracks[i]))
        {
          Tracks.Move(i, destination++);
        }
      }
    }

    static IEnumerable<Track> ConvertParameterToTracks(object parameter)
    {
      // The parameter must be an ICollection<object> of Track items: any other type makes the
      // as-cast yield null and Cast throw ArgumentNullException, and a non-Track element throws
      // InvalidCastException when enumerated.
      return (parameter as ICollection<object>).Cast<Track>();
    }

    bool CanServeAudiobook()
    {
      return Tracks.Any();
    }

    void ServeAudiobook()
    {
      var server = new Server();
      server.Start();

      var feed = new Feed(server.Address);
      // The setting is read when serving starts, so changing it affects only feeds served
      // afterwards.
      feed.ReverseSortOrder = Feeder.Properties.Settings.Default.NewestFirstOrdering;
      // The feed gets an empty title rather than null when none was set.
      feed.Title = FeedTitle ?? "";
      feed.SetTracks(Tracks);
      server.ServedObjects.Add("/", feed);

      foreach(var track in Tracks)
      {
        server.ServedObjects.Add("/" + track.UniqueName, track);
      }

      DialogViewModelBase viewModel = new ServerViewModel(server);
      GlobalCommands.OpenDialogCommand.Execute(viewModel);
      // The server keeps running until the dialog's view model raises Closed.
      viewModel.Closed += (o, e) => server.Stop();
    }
  }
}
